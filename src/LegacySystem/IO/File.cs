using System.IO;
using UnityEngine;

#if !UNITY_METRO
#endif

#if UNITY_IPHONE || DEVELOPMENT
#endif

namespace LegacySystem.IO
{
	/// <summary> 
	/// ファイル操作 File class コンストラクタなし
	/// </summary>
	public class File
	{
	}
}
