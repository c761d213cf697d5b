// Replacement for the iTween tweening library, written for this game from its calls: MoveTo, MoveBy and
// ScaleTo on the named axes, with "time", "delay" and four sine eases. Each call adds a tween component to
// the object; it takes its start value when its delay is over, sets the end value exactly on its last
// frame and then removes itself.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInSine,
		easeOutSine,
		easeInOutSine
	}

	static readonly string[] axes = { "x", "y", "z" };
	Hashtable args;
	bool isScale;
	bool isBy;
	bool begun;
	float begin;
	float[] from = new float[3];
	float[] to = new float[3];

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for(int i = 0; i < args.Length; i += 2){
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void Init(GameObject target)
	{
	}

	public static void Stop(GameObject target)
	{
		target.components.OfType<iTween>().ToList().ForEach(Destroy);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Add(target, args, false, false);
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Add(target, args, false, true);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Add(target, args, true, false);
	}

	static void Add(GameObject target, Hashtable args, bool isScale, bool isBy)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.isScale = isScale;
		tween.isBy = isBy;
		tween.begin = Time.time + tween.Value("delay");
	}

	float Value(string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;

	void Update()
	{
		if(Time.time < begin){
			return;
		}
		float time = Value("time");
		bool last = time <= 0 || (Time.time - begin) / time > 0.9999f;
		float eased = last ? 1 : Ease((Time.time - begin) / time);
		Vector3 v = isScale ? transform.localScale : transform.position;
		float[] c = { v.x, v.y, v.z };
		for(int i = 0; i < 3; i++){
			if(args.ContainsKey(axes[i])){
				if(!begun){
					from[i] = c[i];
					to[i] = Value(axes[i]) + (isBy ? c[i] : 0);
				}
				c[i] = last ? to[i] : from[i] + (to[i] - from[i]) * eased;
			}
		}
		begun = true;
		v = new Vector3(c[0], c[1], c[2]);
		if(isScale){
			transform.localScale = v;
		}else{
			transform.position = v;
		}
		if(last){
			Destroy(this);
		}
	}

	float Ease(float t)
	{
		switch(args["easetype"]){
			case EaseType.easeInSine:
				return 1 - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.easeOutSine:
				return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.easeInOutSine:
				return (1 - (float)Math.Cos(t * Math.PI)) / 2;
		}
		return t;
	}
}
