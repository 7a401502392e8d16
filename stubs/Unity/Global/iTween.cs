// Stand-in for iTween (global namespace): MoveTo, ScaleTo, RotateTo and PunchScale with their
// arguments in a Hash ("position", "scale", "rotation", "time", "easetype"), as src/ calls them.
// They run in the frame loop on the DOTween stand-in's tween core; a new iTween of one kind on an
// object stops the one of that kind already running there, as iTween does.
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public static class iTween
{
    public enum EaseType { linear, easeInOutBack }

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) =>
        Run(target, "move", args, target.transform.DOMove((Vector3)args["position"], Seconds(args)));

    public static void ScaleTo(GameObject target, Hashtable args) =>
        Run(target, "scale", args, target.transform.DOScale((Vector3)args["scale"], Seconds(args)));

    public static void RotateTo(GameObject target, Hashtable args) =>
        Run(target, "rotate", args, target.transform.DORotate((Vector3)args["rotation"], Seconds(args)));

    public static void PunchScale(GameObject target, Vector3 amount, float time) =>
        Run(target, "punchscale", null, target.transform.DOPunchScale(amount, time));

    static float Seconds(Hashtable args) => args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;

    static void Run(GameObject target, string kind, Hashtable args, Tween tween)
    {
        DOTween.Remove(tween);
        DOTween.Kill(target.transform, kind);
        DOTween.Add(tween);
        tween.id = kind;
        if (args != null) tween.ease = args["easetype"] is EaseType.easeInOutBack ? Ease.InOutBack : Ease.Linear;
    }
}
