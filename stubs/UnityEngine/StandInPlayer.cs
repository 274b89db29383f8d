// Stand-in for the Unity player: the scenes that examples/Player registers, the player loop,
// coroutines, and the typed lines on standard input that stand for the touch screen and the
// phone's keys: "<object> <member> [value]", one a frame at most. End of input quits.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class StandInPlayer
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static string sceneToLoad;
        static float fixedTime;
        static int frame;

        /// <summary>Registers the code that builds a scene in place of the scene file.</summary>
        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Builds the scene, then calls Awake on every component in the order added.</summary>
        public static void LoadScene(string name)
        {
            GameObject.all.Clear();
            behaviours.Clear();
            started.Clear();
            coroutines.Clear();
            sceneToLoad = null;
            scenes[name]();
            // Awake also reaches behaviours on inactive objects and no OnEnable follows; Unity
            // waits until an object is active, then calls Awake and OnEnable.
            foreach (MonoBehaviour behaviour in behaviours.ToList())
                Call(behaviour, "Awake");
        }

        internal static void Added(MonoBehaviour behaviour) { behaviours.Add(behaviour); }

        /// <summary>Runs the scene in real time at Application.targetFrameRate (60 when unset).</summary>
        public static void Run(string scene)
        {
            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            bool ended = false;
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Enqueue(line);
                Volatile.Write(ref ended, true);
            }) { IsBackground = true }.Start();
            LoadScene(scene);
            Stopwatch clock = Stopwatch.StartNew();
            double next = 0;
            while (true)
            {
                float deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                bool last = Volatile.Read(ref ended);
                Step(deltaTime);
                if (lines.TryDequeue(out string typed))
                    Type(typed);
                else if (last)
                    break;
                next = Math.Max(next + deltaTime, clock.Elapsed.TotalSeconds);
                int wait = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
                if (wait > 0)
                    Thread.Sleep(wait);
            }
            Quit();
        }

        /// <summary>One frame: game time advances by deltaTime, without sleeping.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour behaviour in Live())
                if (started.Add(behaviour))
                    Call(behaviour, "Start");
            // Past a third of a second behind, fixed steps skip ahead rather than catch up.
            if (Time.time - fixedTime > Time.fixedDeltaTime + 0.34f)
                fixedTime = Time.time - Time.fixedDeltaTime;
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour behaviour in Live())
                    Call(behaviour, "FixedUpdate");
            }
            foreach (MonoBehaviour behaviour in Live())
                Call(behaviour, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.frame != frame && !(c.waitFor is WaitForEndOfFrame) && Time.time >= c.resumeAt)
                    Advance(c);
            foreach (MonoBehaviour behaviour in Live())
                Call(behaviour, "OnGUI");
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.waitFor is WaitForEndOfFrame)
                    Advance(c);
            coroutines.RemoveAll(c => c.done);
            if (sceneToLoad != null)
                LoadScene(sceneToLoad);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
                Call(behaviour, "OnApplicationQuit");
        }

        static List<MonoBehaviour> Live() { return behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = frame;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            c.waitFor = c.routine.Current;
            // Any other yielded value, a Coroutine included, resumes next frame here; Unity waits
            // for a yielded Coroutine to finish.
            c.resumeAt = c.waitFor is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        /// <summary>Calls a method by name, any visibility; an exception is logged and the loop goes on.</summary>
        internal static object Call(object target, string methodName, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, Members, null, args.Select(a => a.GetType()).ToArray(), null);
            try
            {
                return method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>
        /// "&lt;object&gt; &lt;member&gt; [value]": calls a method of one of the object's components with the value, sets a
        /// field or property to it, or prints it when no value is given. The object is an active
        /// GameObject's name, Input, or TouchScreenKeyboard (the last opened one).
        /// </summary>
        public static void Type(string line)
        {
            string[] words = line.TrimEnd('\r').Split(' ', 3);
            if (words.Length < 2)
                return;
            string value = words.Length > 2 ? words[2] : null;
            GameObject found = GameObject.Find(words[0]);
            IEnumerable<(Type type, object target)> targets =
                found != null ? found.components.Select(c => (c.GetType(), (object)c))
                : words[0] == "Input" ? new[] { (typeof(Input), (object)null) }
                : words[0] == "TouchScreenKeyboard" && TouchScreenKeyboard.current != null ? new[] { (typeof(TouchScreenKeyboard), (object)TouchScreenKeyboard.current) }
                : Enumerable.Empty<(Type, object)>();
            foreach (var (type, target) in targets)
            {
                MethodInfo method = type.GetMethods(Members).FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length <= 1);
                FieldInfo field = type.GetField(words[1], Members);
                PropertyInfo property = type.GetProperty(words[1], Members);
                try
                {
                    if (method != null)
                        method.Invoke(target, method.GetParameters().Select(p => Convert(value, p.ParameterType)).ToArray());
                    else if (field != null && value != null)
                        field.SetValue(target, Convert(value, field.FieldType));
                    else if (property != null && value != null)
                        property.SetValue(target, Convert(value, property.PropertyType));
                    else if (field != null || property != null)
                        Console.WriteLine("{0}.{1} = {2}", words[0], words[1], field != null ? field.GetValue(target) : property.GetValue(target));
                    else
                        continue;
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException invoked ? invoked.InnerException : e);
                }
                return;
            }
            Console.WriteLine("Nothing to do for: " + line);
        }

        static object Convert(string value, Type type)
        {
            if (type == typeof(string))
                return value ?? string.Empty;
            if (type == typeof(bool))
                return bool.Parse(value ?? "false");
            float[] numbers = (value ?? "0").Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).Concat(new float[3]).ToArray();
            if (typeof(BaseEventData).IsAssignableFrom(type))
                return new PointerEventData { delta = new Vector2(numbers[0], numbers[1]) };
            if (type == typeof(Vector3))
                return new Vector3(numbers[0], numbers[1], numbers[2]);
            return System.Convert.ChangeType(numbers[0], type, CultureInfo.InvariantCulture);
        }
    }
}
