// The device's part: the player's touches and keys and the activity's messages, one command a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Turns one text line into one action on the running engine: the first word picks the command,
    /// the rest are its arguments, and numbers are parsed with the invariant culture so "1.5" reads
    /// the same in any locale. Objects are looked up by name among active ones; when none is found
    /// a line is printed and the command does nothing. Any exception a command throws, including
    /// missing or unparsable arguments, is caught and printed, so the next line still runs.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// wait S | send OBJECT METHOD [ARG] | key NAME | click NAME | down NAME X Y | drag NAME X Y | show
        /// </summary>
        public static void Run(string line)
        {
            // Runs of spaces count as one separator, and a blank line gives an empty array, which
            // the null case below ignores.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words.FirstOrDefault())
                {
                    case null:
                        break;
                    case "wait":
                        // The seconds become whole frames of Engine.FrameTime: wait 1 steps the
                        // engine 50 times.
                        Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "send":
                        // The optional fourth word is the message's only argument; without it null
                        // is passed.
                        Find(words[1])?.SendMessage(words[2], words.Length > 3 ? words[3] : null);
                        break;
                    case "key":
                        // The name must match a KeyCode member with its exact case, and an unknown
                        // name throws. The press only takes effect in the next Step, so a wait
                        // must follow before scripts can see it.
                        Engine.PressKey(Enum.Parse<KeyCode>(words[1]));
                        break;
                    case "click":
                        // Calls the button's listeners directly, without any pointer event.
                        Find(words[1])?.GetComponent<Button>().onClick.Invoke();
                        break;
                    case "down":
                        Touch<IPointerDownHandler>(words, (handler, data) => handler.OnPointerDown(data));
                        break;
                    case "drag":
                        Touch<IDragHandler>(words, (handler, data) => handler.OnDrag(data));
                        break;
                    case "show":
                        Show();
                        break;
                    default:
                        Console.WriteLine("unknown command: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"'{line}' failed: {e.GetType().Name}: {e.Message}");
            }
        }

        /// <summary>The active object of that name; prints a line when there is none.</summary>
        private static GameObject Find(string name)
        {
            GameObject found = GameObject.Find(name);
            if (found == null)
            {
                Console.WriteLine("no active object named " + name);
            }
            return found;
        }

        private static void Touch<Handler>(string[] words, Action<Handler, PointerEventData> deliver)
        {
            // Only the position is filled in; every other field of the event keeps its default.
            var data = new PointerEventData
            {
                position = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture)),
            };
            // Only the scripts on the named object itself that implement the handler get the
            // event, not those on its parents or children. With no such object, the empty array
            // makes this a no-op.
            foreach (Handler handler in Find(words[1])?.GetComponents<MonoBehaviour>().OfType<Handler>() ?? new Handler[0])
            {
                deliver(handler, data);
            }
        }

        /// <summary>Each active object of the scene: its path, position, and its text or colour.</summary>
        public static void Show()
        {
            foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                string path = transform.gameObject.name;
                // Walks up to the root, so each line shows the full path, as in
                // Canvas/Menu/Recorder.
                for (Transform parent = transform.parent; parent != null; parent = parent.parent)
                {
                    path = parent.gameObject.name + "/" + path;
                }
                Text text = transform.GetComponent<Text>();
                Renderer renderer = transform.GetComponent<Renderer>();
                // A Text shows its string; otherwise a Renderer shows its shared material's
                // colour; an object with neither prints only its path and position.
                Console.WriteLine($"{path} {transform.position}" +
                    (text != null ? $" \"{text.text}\"" : renderer != null ? $" {renderer.sharedMaterial.color}" : ""));
            }
        }
    }
}
