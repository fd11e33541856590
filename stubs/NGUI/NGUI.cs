// Stand-in for the NGUI widget library: the widgets' values (text, sprite, texture, slider), buttons running their onClick list, tweens that log.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

// Calls methodName on target with the parameters' values, as the editor's On Click list does.
[Serializable]
public class EventDelegate
{
    [Serializable]
    public class Parameter
    {
        public object value;
    }

    public MonoBehaviour target;
    public string methodName;
    Parameter[] mParameters;
    public EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    // One per argument of the method.
    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                mParameters = new Parameter[Engine.ParameterCount(target, methodName)];
                for (int i = 0; i < mParameters.Length; i++) mParameters[i] = new Parameter();
            }
            return mParameters;
        }
    }

    public void Execute()
    {
        Parameter[] ps = parameters;
        object[] args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++) args[i] = ps[i].value;
        Engine.CallByName(target, methodName, args);
    }
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }
}

// The console's `click` sends OnClick to the object under the mouse; an enabled button runs its onClick list.
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string pressedSprite;
    string normal;
    bool normalSet;

    // Until set, the sprite's current name; setting it shows it on the object's sprite.
    public string normalSprite
    {
        get
        {
            if (!normalSet) { UISprite s = GetComponent<UISprite>(); normal = s != null ? s.spriteName : null; normalSet = true; }
            return normal;
        }
        set
        {
            normal = value;
            normalSet = true;
            UISprite s = GetComponent<UISprite>();
            if (s != null) s.spriteName = value;
        }
    }

    // The button whose onClick list is running.
    public static UIButton current;

    void OnClick()
    {
        if (!enabled) return;
        UIButton previous = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = previous; }
    }
}

public class UITweener : MonoBehaviour
{
    public void Play() { Engine.Print("[tween] " + GetType().Name + " " + name); }
}
public class TweenPosition : UITweener { }
public class TweenRotation : UITweener { }
