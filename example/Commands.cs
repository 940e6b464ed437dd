/*
 * Turns one typed line into an action on the running game: advancing time, holding the movement
 * joystick, pressing a UI object, dragging the map scroll panel, sending a message to a named
 * object, or printing what is on screen. Run splits the line and dispatches on the first word. Its
 * helpers find active objects by name and read numbers in the invariant culture. Show walks
 * UnityPlayer's active objects and can write several lines for one object.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The typed commands: wait, stick, press, drag, send and show.
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        // Runs of spaces give no empty words, so "stick  1 0" still reads X=1 and Y=0, and a blank
        // line is ignored; words are read by position, so a verb given too few throws an index
        // error.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        switch (w[0])
        {
            case "wait": UnityPlayer.Run(Number(w[1])); break;
            case "stick": UltimateJoystick.Hold("Movement", Number(w[1]), Number(w[2])); break;
            case "press": Press(w[1]); break;
            case "drag": Drag(Number(w[1])); break;
            // A fourth word is passed as a boxed float, otherwise null; nothing is sent when no
            // active object has that name.
            case "send": Active(w[1])?.SendMessage(w[2], w.Length > 3 ? Number(w[3]) : null); break;
            case "show": Console.Write(Show()); break;
            default: Console.WriteLine("commands: wait S, stick X Y, press NAME, drag DX, send NAME METHOD [NUMBER], show"); break;
        }
    }

    static float Number(string s)
    {
        // The invariant culture keeps "0.5" meaning one half on any locale; text that is not a
        // number throws FormatException.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static GameObject Active(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
            Console.WriteLine("no active object " + name);
        return go;
    }

    /// <summary> Touches and releases the object, as the event system would. </summary>
    public static void Press(string name)
    {
        GameObject go = Active(name);
        if (go == null)
            return;
        var e = new PointerEventData();
        // Down, up, then click, each on every component implementing it, sharing one event object;
        // the cast to Component lets Unity's null check skip destroyed components.
        foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>())
            if ((Component)h != null)
                h.OnPointerDown(e);
        foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>())
            if ((Component)h != null)
                h.OnPointerUp(e);
        foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>())
            if ((Component)h != null)
                h.OnPointerClick(e);
    }

    public static void Drag(float dx)
    {
        // The shift sits between StartDrag and EndDrag, so the controller sees one drag of dx
        // along x with y kept.
        ScrollController.instance.StartDrag();
        RectTransform panel = ScrollController.instance.panel;
        panel.anchoredPosition = new Vector2(panel.anchoredPosition.x + dx, panel.anchoredPosition.y);
        ScrollController.instance.EndDrag();
    }

    public static string Show()
    {
        string screen = "";
        foreach (GameObject go in UnityPlayer.ActiveObjects())
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.text != "")
                screen += go.name + ": " + text.text.Replace("\n", " ") + "\n";
            Button button = go.GetComponent<Button>();
            if (button != null)
                screen += go.name + ": " + (button.interactable ? "on" : "off") + (go.GetComponent<Image>() != null ? " " + go.GetComponent<Image>().color : "") + "\n";
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
                screen += go.name + ": " + slider.value.ToString("F2", CultureInfo.InvariantCulture) + "\n";
            AudioSource audio = go.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying)
                screen += "playing: " + go.name + "\n";
            // Tagged objects are listed by position; otherwise a clone with neither a
            // RectTransform nor a Rigidbody is listed as an effect.
            if (new[] { "Player", "Enemy", "gift" }.Contains(go.tag))
                screen += go.tag + " " + go.name + " at " + go.transform.position + "\n";
            else if (go.name.EndsWith("(Clone)") && !(go.transform is RectTransform) && go.GetComponent<Rigidbody>() == null)
                screen += "effect " + go.name + " at " + go.transform.position + "\n";
        }
        return screen;
    }
}
