/*
 * Turns one line of a text script into simulated player input. Execute splits the line, echoes it
 * and dispatches to a wait, tap, drag, key press or scene load. Each of these advances the engine
 * by whole frames, so the game reacts before the next line runs. Tap and Drag resolve names
 * through Find and check Refused. They then either send UI pointer events straight to the object
 * or, for scene objects, move the simulated mouse. A name that isn't found, or input that is
 * refused, prints a [host] line and returns without sending anything.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// Reads one host command and drives the engine stand-in with it, as a player's input would.
public static class Driver
{
    /// <summary>
    /// The number of frames a drag takes to travel from its source to its target, before any hold.
    /// </summary>
    const int DragSteps = 10;

    public static void Execute(string line)
    {
        // Blank lines and lines that start with # are skipped without being echoed.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        Engine.Print("> " + line.Trim());
        switch (words[0])
        {
            case "wait":
                // Invariant culture makes "0.5" parse the same under any system locale.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                Tap(Rest(words, 1));
                break;
            case "drag":
                // The syntax is drag <from> to <target> [hold <seconds>]. For "drag Bar/Tool1 to
                // Face hold 0.5", to = 2 and hold = 4, so the source is words 1..1 and the target
                // is words 3..3. Both spans are rejoined, so names may contain spaces.
                int to = Array.IndexOf(words, "to");
                int hold = Array.IndexOf(words, "hold");
                string target = string.Join(" ", words.Skip(to + 1).Take((hold < 0 ? words.Length : hold) - to - 1));
                Drag(string.Join(" ", words.Skip(1).Take(to - 1)), target,
                    hold < 0 ? 0 : float.Parse(words[hold + 1], CultureInfo.InvariantCulture));
                break;
            case "key":
                // Key names match KeyCode members case-insensitively, so "space" finds
                // KeyCode.Space.
                if (!Enum.TryParse(words[1], true, out KeyCode key))
                {
                    Engine.Print("[host] no key " + words[1]);
                    break;
                }
                // One frame runs after the press, so scripts that poll input see it.
                Input.PressKey(key);
                Engine.Step(Engine.frameStep);
                break;
            case "load":
                SceneManager.LoadScene(words[1]);
                Engine.Step(Engine.frameStep);
                break;
            default:
                Engine.Print("[host] unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Rejoins the remaining words so that object names containing spaces survive the split.
    /// </summary>
    static string Rest(string[] words, int from)
    {
        return string.Join(" ", words.Skip(from));
    }

    // An active object by name or by path ("Bar/Tool1"); the last one made wins, as the topmost.
    public static GameObject Find(string name)
    {
        // With a path, the first segment matches any transform by name and the rest is resolved
        // below it with Transform.Find. For "Bar/Tool1", every object called Bar that has a child
        // Tool1 qualifies, and that child is returned.
        string[] path = name.Split('/');
        GameObject found = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => t.name == path[0] && (path.Length == 1 || t.Find(string.Join("/", path.Skip(1))) != null))
            .Select(t => path.Length == 1 ? t.gameObject : t.Find(string.Join("/", path.Skip(1))).gameObject)
            .LastOrDefault(g => g.activeInHierarchy);
        if (found == null)
        {
            Engine.Print("[host] no active object " + name);
        }
        return found;
    }

    // A block layer eats all input; an open popup's mask takes the pointer from all under it.
    static bool Refused(GameObject go)
    {
        if (BlockLayer.IsShowing)
        {
            Engine.Print("[host] input refused: a block layer is up");
            return true;
        }
        Vector3 scale = go.transform.lossyScale;
        if (scale.x == 0 || scale.y == 0)
        {
            Engine.Print("[host] input refused: " + go.name + " has no size on screen");
            return true;
        }
        // The last popup whose mask takes raycasts wins. Any object outside that popup's hierarchy
        // is refused, including objects in other popups.
        BasePopUp popup = UnityEngine.Object.FindObjectsOfType<BasePopUp>().LastOrDefault(p => p.mask.raycastTarget);
        if (popup != null && !go.transform.IsChildOf(popup.transform))
        {
            Engine.Print("[host] input refused: " + go.name + " is under the popup " + popup.name);
            return true;
        }
        return false;
    }

    static bool IsUI(GameObject go)
    {
        // UI objects carry a RectTransform; everything else goes through the simulated mouse.
        return go.transform is RectTransform;
    }

    public static void Tap(string name)
    {
        GameObject go = Find(name);
        if (go == null || Refused(go))
        {
            return;
        }
        Vector3 point = go.transform.position;
        if (IsUI(go))
        {
            // ExecuteHierarchy delivers each event to the first object up the parent chain that
            // handles it, so tapping an icon inside a button reaches the button.
            var data = new PointerEventData(null) { position = point };
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
            Engine.Step(Engine.frameStep);
        }
        else
        {
            // The press and the release are one frame apart, so scripts see a mouse-down frame and
            // a separate mouse-up frame.
            Input.SetMouse(point, true);
            Engine.Step(Engine.frameStep);
            Input.SetMouse(point, false);
            Engine.Step(Engine.frameStep);
        }
    }

    // A point a frame: DragSteps steps toward the end, then the end for as long as the hold lasts.
    static IEnumerable<Vector3> Path(Vector3 start, Vector3 end, float hold)
    {
        // With DragSteps at 10, step i is i/10 of the way along: step 1 is at 10% and step 10
        // lands exactly on the end.
        for (int i = 1; i <= DragSteps; i++)
        {
            yield return Vector3.Lerp(start, end, i / (float)DragSteps);
        }
        // One frame is taken off before the loop starts. A hold of three frame steps therefore
        // adds about two more frames at the end, and a hold of one frame or less adds none.
        for (hold -= Engine.frameStep; hold > 0; hold -= Engine.frameStep)
        {
            yield return end;
        }
    }

    public static void Drag(string from, string to, float hold)
    {
        GameObject go = Find(from);
        GameObject target = Find(to);
        if (go == null || target == null || Refused(go))
        {
            return;
        }
        Vector3 start = go.transform.position;
        Vector3 end = target.transform.position;
        if (IsUI(go))
        {
            var data = new PointerEventData(null) { position = start };
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            // The object that handles beginDrag receives every later drag and endDrag event. If
            // nothing handles beginDrag, only the pointer events are sent.
            GameObject dragged = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.beginDragHandler);
            Engine.Step(Engine.frameStep);
            foreach (Vector3 point in Path(start, end, hold))
            {
                // The delta is taken against the previous position before that position is
                // overwritten.
                data.delta = (Vector2)(point - (Vector3)data.position);
                data.position = point;
                if (dragged != null)
                {
                    ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
                }
                Engine.Step(Engine.frameStep);
            }
            if (dragged != null)
            {
                ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
            }
            // pointerUp goes to the pressed object, not to the dragged one.
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            Engine.Step(Engine.frameStep);
        }
        else
        {
            // The mouse stays down along the whole path and is released on the end point one frame
            // after the last step.
            Input.SetMouse(start, true);
            Engine.Step(Engine.frameStep);
            foreach (Vector3 point in Path(start, end, hold))
            {
                Input.SetMouse(point, true);
                Engine.Step(Engine.frameStep);
            }
            Input.SetMouse(end, false);
            Engine.Step(Engine.frameStep);
        }
    }
}
