// Stand-in for the iTween library: no drawing; the object reaches its end state after delay+time,
// then "oncomplete" is sent to "oncompletetarget" (or the object) with "oncompleteparams".
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBack, easeInOutElastic, easeOutElastic, easeOutBounce }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Run(target, args, false, false); }
    public static void MoveFrom(GameObject target, Hashtable args) { Run(target, args, false, true); }
    public static void ScaleTo(GameObject target, Hashtable args) { Run(target, args, true, false); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Run(target, args, true, true); }

    /// <summary>
    /// A missing "time" counts as zero here, so the end state comes after the delay alone; iTween
    /// itself uses a default time of one second.
    /// </summary>
    static float Number(Hashtable args, string key)
    {
        return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : 0f;
    }

    static Vector3 Apply(Vector3 v, Hashtable args, string vectorKey)
    {
        if (args.ContainsKey(vectorKey)) v = (Vector3)args[vectorKey];
        if (args.ContainsKey("x")) v.x = Number(args, "x");
        if (args.ContainsKey("y")) v.y = Number(args, "y");
        if (args.ContainsKey("z")) v.z = Number(args, "z");
        return v;
    }

    static void Run(GameObject target, Hashtable args, bool scale, bool from)
    {
        Transform t = target.transform;
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        Vector3 current = scale ? t.localScale : local ? t.localPosition : t.position;
        Vector3 other = Apply(current, args, scale ? "scale" : "position");
        Vector3 end = from ? current : other;
        if (from) Set(t, other, scale, local);
        iTween tween = target.AddComponent<iTween>();
        if (target.activeInHierarchy) tween.StartCoroutine(tween.Play(args, end, scale, local));
        else Set(t, end, scale, local);
    }

    static void Set(Transform t, Vector3 v, bool scale, bool local)
    {
        if (scale) t.localScale = v;
        else if (local) t.localPosition = v;
        else t.position = v;
    }

    IEnumerator Play(Hashtable args, Vector3 end, bool scale, bool local)
    {
        yield return new WaitForSeconds(Number(args, "delay") + Number(args, "time"));
        Set(transform, end, scale, local);
        Destroy(this);
        if (args.ContainsKey("oncomplete"))
        {
            GameObject receiver = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
            receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
        }
    }

    void OnDisable()
    {
        Destroy(this);
    }
}
