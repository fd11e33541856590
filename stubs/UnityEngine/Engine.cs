// Stand-in for the Unity engine (UnityEngine): the world, the script life cycle, fixed frames, levels and the host console.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool Quiet;
        public static List<string> Log = new List<string>();
        public static List<string> Errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static string pendingLevel;
        static int buildDepth;
        internal static bool constructing; // a component's constructor (and field initializers) is running
        static List<Component> pendingBuild = new List<Component>();
        internal static double time;
        internal static int frameCount;
        internal static float timeScale = 1;
        internal static string loadedLevel = "";
        internal static int screenWidth = 1024, screenHeight = 768;
        internal static bool quitRequested;
        static bool quitDone;
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Routine> routines = new List<Routine>();
        static GameObject pointed;
        static bool clickPending;
        internal static bool mouseDown;
        internal static Vector3 mousePosition;
        internal static bool inGui;
        internal static readonly HashSet<string> guiPresses = new HashSet<string>();
        internal static readonly HashSet<string> guiDrawn = new HashSet<string>();
        static readonly object consoleLock = new object();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        class InvokeEntry { public MonoBehaviour owner; public MethodInfo method; public double due; public float rate; public bool cancelled; }
        internal class Routine { public MonoBehaviour owner; public IEnumerator it; public string methodName; public object wait; public double until; public int yieldFrame; public bool done; public Coroutine handle; }

        // ---- host API ----
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            objects.Clear(); levels.Clear(); answers.Clear(); destroyQueue.Clear(); invokes.Clear(); routines.Clear();
            pendingLevel = null; buildDepth = 0; pendingBuild = new List<Component>();
            time = 0; frameCount = 0; timeScale = 1; loadedLevel = "";
            screenWidth = 1024; screenHeight = 768; quitRequested = false; quitDone = false;
            pointed = null; clickPending = false; mouseDown = false; mousePosition = Vector3.zero;
            inGui = false; guiPresses.Clear(); guiDrawn.Clear();
            PlayerPrefs.values.Clear(); Resources.loaded.Clear();
            Random.seed = 0;
            lock (Log) { Log.Clear(); Errors.Clear(); }
        }

        // What an outside service answers comes on the next frame: the SDK stand-ins queue their answers here.
        static readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();
        internal static void NextFrame(Action answer) { answers.Add(new KeyValuePair<int, Action>(frameCount, answer)); }

        static void RunAnswers()
        {
            List<Action> due = new List<Action>();
            answers.RemoveAll(p => { if (p.Key < frameCount) { due.Add(p.Value); return true; } return false; });
            foreach (Action a in due)
            {
                try { a(); }
                catch (Exception e) { LogException(e); }
            }
        }

        public static void RegisterLevel(string name, Action build) { levels[name] = build; }

        public static void Build(Action build)
        {
            buildDepth++;
            try { build(); }
            catch (Exception e) { LogException(e); }
            finally { buildDepth--; }
            if (buildDepth > 0) return;
            List<Component> list = pendingBuild;
            pendingBuild = new List<Component>();
            foreach (Component c in list) c.pending = false;
            foreach (Component c in list) RefreshComponent(c);
        }

        public static void LoadLevelNow(string name)
        {
            RequestLevel(name);
            EndOfFrame();
        }

        public static void Frame()
        {
            frameCount++;
            // Game time advances by a fixed 0.02 seconds times timeScale on every frame in this
            // stub, whatever real time has passed, unlike Unity, where Time.time follows the
            // measured frame time.
            time += 0.02 * timeScale;
            mouseDown = clickPending;
            clickPending = false;
            List<Component> snap = AllComponents();
            foreach (Component c in snap)
            {
                Behaviour b = c as MonoBehaviour;
                if (b != null && !b.destroyed && b.live && !b.started) { b.started = true; CallLife(b, "Start"); }
            }
            RunAnswers();
            // Each pass runs exactly once per frame here, in the order Update, FixedUpdate,
            // LateUpdate. This differs from Unity, where FixedUpdate runs before Update and can
            // run zero or several times in one frame, depending on the fixed timestep.
            foreach (string pass in new[] { "Update", "FixedUpdate", "LateUpdate" })
                foreach (Component c in snap)
                {
                    Behaviour b = c as MonoBehaviour;
                    if (b != null && !b.destroyed && b.live && b.started) CallLife(b, pass);
                }
            // NGUI's OnClick comes with the button's release, after the frame's scripts saw the press
            if (mouseDown)
            {
                GameObject hit = HitObject();
                if (hit != null) Send(hit, "OnClick", null, false, false);
            }
            RunInvokes();
            // Coroutines resume here only after every LateUpdate and after the due Invokes have
            // run. In Unity, a routine that yielded null resumes after Update and before
            // LateUpdate.
            RunRoutines();
            inGui = true;
            guiDrawn.Clear();
            foreach (Component c in AllComponents())
            {
                Behaviour b = c as MonoBehaviour;
                // OnGUI is called once per frame in this stub. Unity calls it several times per
                // frame, once for each GUI event such as layout, repaint and input.
                if (b != null && !b.destroyed && b.live) CallLife(b, "OnGUI");
            }
            inGui = false;
            foreach (string label in guiPresses) if (!guiDrawn.Contains(label)) Print("[gui] no button \"" + label + "\"");
            guiPresses.Clear();
            mouseDown = false;
            EndOfFrame();
        }

        public static void Wait(float seconds)
        {
            double start = time;
            int frames = 0, nominal = (int)Math.Round(seconds / 0.02);
            while (!quitRequested)
            {
                if (timeScale > 0 ? time - start >= seconds - 1e-6 : frames >= nominal) break;
                Frame();
                Thread.Sleep(1);
                frames++;
            }
        }

        public static string Execute(string commandLine)
        {
            int start;
            lock (Log) start = Log.Count;
            double wait = Command(commandLine);
            if (wait > 0) Wait((float)wait);
            if (!quitDone) { Frame(); Thread.Sleep(1); }
            lock (Log) return string.Join("\n", Log.GetRange(start, Log.Count - start));
        }

        public static void RunConsole(TextReader input, bool realtime)
        {
            if (!realtime)
            {
                string line;
                while (!quitRequested && (line = input.ReadLine()) != null) Execute(line);
            }
            else
            {
                ConcurrentQueue<string> queue = new ConcurrentQueue<string>();
                int eof = 0;
                Thread reader = new Thread(() =>
                {
                    string l;
                    while ((l = input.ReadLine()) != null) queue.Enqueue(l);
                    Interlocked.Exchange(ref eof, 1);
                });
                reader.IsBackground = true;
                reader.Start();
                Stopwatch clock = Stopwatch.StartNew();
                long frames = 0;
                double resumeAt = 0;
                while (!quitRequested)
                {
                    double now = clock.Elapsed.TotalSeconds;
                    string line;
                    while (now >= resumeAt && !quitRequested && queue.TryDequeue(out line))
                    {
                        double w = Command(line);
                        if (w > 0) resumeAt = now + w;
                    }
                    if (Volatile.Read(ref eof) == 1 && queue.IsEmpty && now >= resumeAt) break;
                    long due = (long)(now / 0.02);
                    if (frames < due) { Frame(); frames = Math.Max(frames + 1, due - 10); }
                    else Thread.Sleep(1);
                }
            }
            QuitAll();
        }

        // ---- console ----
        // Runs one command without a frame; answers the seconds a `wait` asks for.
        static double Command(string commandLine)
        {
            string line = (commandLine ?? "").Trim();
            if (line.Length == 0) return 0;
            string[] words = line.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string cmd = words[0];
            string rest = line.Substring(cmd.Length).Trim();
            switch (cmd)
            {
                case "quit": QuitAll(); return 0;
                case "wait":
                    double s;
                    if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out s) && s >= 0) return s;
                    Print("usage: wait <seconds>");
                    return 0;
                case "click": clickPending = true; return 0;
                case "gui": guiPresses.Add(rest); return 0;
                case "point":
                    {
                        GameObject g = Target(rest);
                        if (g != null) { pointed = g; mousePosition = g.transform.position; }
                        return 0;
                    }
                case "show":
                    {
                        GameObject g = Target(rest);
                        if (g != null) Show(g, 0);
                        return 0;
                    }
                case "slide":
                    {
                        float v;
                        GameObject g = words.Length == 3 ? Target(words[1]) : null;
                        if (words.Length != 3) Print("usage: slide <Object> <0..1>");
                        else if (g == null) { }
                        else if (!float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out v)) Print("usage: slide <Object> <0..1>");
                        else if (g.GetComponent<UISlider>() == null) Print(g.name + " has no slider");
                        else g.GetComponent<UISlider>().value = Math.Max(0, Math.Min(1, v));
                        return 0;
                    }
                case "type":
                    {
                        GameObject g = words.Length == 3 ? Target(words[1]) : null;
                        if (words.Length != 3) Print("usage: type <Object> <text>");
                        else if (g == null) { }
                        else if (g.GetComponent<UILabel>() == null) Print(g.name + " has no label");
                        else g.GetComponent<UILabel>().text = words[2];
                        return 0;
                    }
                case "add":
                    {
                        // the fields are set before Awake, as a loaded scene's are
                        string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length < 3) { Print("usage: add <Object> <Script> [<field>=<value> ...]"); return 0; }
                        Type t = FindType(parts[2]);
                        if (t == null) { Print("No script named '" + parts[2] + "'"); return 0; }
                        List<KeyValuePair<FieldInfo, object>> fields = new List<KeyValuePair<FieldInfo, object>>();
                        for (int i = 3; i < parts.Length; i++)
                        {
                            string[] fv = parts[i].Split(new[] { '=' }, 2);
                            FieldInfo f = t.GetField(fv[0], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                            if (f == null || fv.Length < 2) { Print(t.Name + " has no field '" + fv[0] + "'"); return 0; }
                            object v = FieldValue(f.FieldType, fv[1]);
                            if (v == null) return 0;
                            fields.Add(new KeyValuePair<FieldInfo, object>(f, v));
                        }
                        GameObject g = GameObject.Find(parts[1]) ?? new GameObject(parts[1]);
                        Build(() => { Component c = g.AddComponent(t); foreach (KeyValuePair<FieldInfo, object> fv in fields) fv.Key.SetValue(c, fv.Value); });
                        return 0;
                    }
            }
            if (words.Length < 2) { Print("Unknown command: " + line); return 0; }
            GameObject target = Target(cmd);
            if (target != null) Send(target, words[1], words.Length == 3 ? words[2] : null, words.Length == 3, true);
            return 0;
        }

        // A value names an active object (or its component of the field's type), or is a number, true / false or text.
        static object FieldValue(Type type, string value)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = Target(value);
                object c = g == null || type == typeof(GameObject) ? g : (object)g.GetComponent(type);
                if (g != null && c == null) Print(value + " has no " + type.Name);
                return c;
            }
            object a = value;
            if (!Convert(ref a, type)) { Print("'" + value + "' is not a " + type.Name); return null; }
            return a;
        }

        static GameObject Target(string name)
        {
            GameObject g = GameObject.Find(name);
            if (g == null) Print("No active object named '" + name + "'");
            return g;
        }

        static void Show(GameObject g, int depth)
        {
            string line = new string(' ', depth * 2) + g.name;
            UILabel label = g.GetComponent<UILabel>();
            if (label != null) line += " label \"" + label.text + "\"";
            UISprite sprite = g.GetComponent<UISprite>();
            if (sprite != null) line += " sprite " + sprite.spriteName;
            UITexture tex = g.GetComponent<UITexture>();
            if (tex != null) line += " texture " + (tex.mainTexture == null ? "none" : tex.mainTexture.name);
            UISlider slider = g.GetComponent<UISlider>();
            if (slider != null) line += " slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
            if (g.GetComponent<UIButton>() != null) line += " [button]";
            if (!g.transform.position.Equals(Vector3.zero)) line += " at " + g.transform.position;
            Camera cam = g.GetComponent<Camera>();
            if (cam != null) line += string.Format(CultureInfo.InvariantCulture, " camera rect ({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###}) size {4:0.###}", cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height, cam.orthographicSize);
            Print(line);
            foreach (Transform t in g.transform.children.ToArray())
                if (t.gameObject.activeInHierarchy) Show(t.gameObject, depth + 1);
        }

        static void QuitAll()
        {
            quitRequested = true;
            if (quitDone) return;
            quitDone = true;
            foreach (Component c in AllComponents())
                if (c is MonoBehaviour && !c.destroyed) CallLife(c, "OnApplicationQuit");
        }

        // ---- log ----
        internal static void Print(string line)
        {
            lock (Log)
            {
                Log.Add(line);
                if (line.StartsWith("Error: ", StringComparison.Ordinal)) Errors.Add(line);
            }
            if (!Quiet) lock (consoleLock) Console.WriteLine(line);
        }

        internal static void LogException(Exception e)
        {
            List<string> top = new List<string>();
            foreach (string l in (e.StackTrace ?? "").Split('\n'))
                if (l.Trim().Length > 0 && top.Count < 3 && !l.Contains("System.Reflection.") && !l.Contains("System.RuntimeMethodHandle") && !l.Contains("UnityEngine.Engine.")) top.Add(l.Trim());
            Print("Error: " + e.GetType().Name + ": " + e.Message + (top.Count > 0 ? " | " + string.Join(" | ", top) : ""));
        }

        // ---- world and life cycle ----
        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.components.Add(c);
        }

        static List<Component> AllComponents()
        {
            List<Component> all = new List<Component>();
            foreach (GameObject g in objects.ToArray()) all.AddRange(g.components);
            return all;
        }

        internal static Type FindType(string className)
        {
            Type found;
            if (typeCache.TryGetValue(className, out found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && (t.Name == className || t.FullName == className) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                    { typeCache[className] = t; return t; }
            }
            return null;
        }

        static Component Create(GameObject g, Type t)
        {
            Component c;
            constructing = true;
            try { c = (Component)Activator.CreateInstance(t, true); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
            finally { constructing = false; }
            Attach(g, c);
            return c;
        }

        internal static Component AddComponent(GameObject g, Type t)
        {
            if (Object.IsNull(g)) { Debug.LogError("AddComponent on a destroyed object"); return null; }
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Transform))
            { Debug.LogError("AddComponent: " + t + " is not a component that can be added"); return null; }
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.type != null && g.GetComponent(r.type) == null) AddComponent(g, r.type);
            Component c = Create(g, t);
            if (c == null) return null;
            if (buildDepth > 0) { c.pending = true; pendingBuild.Add(c); }
            else RefreshComponent(c);
            return c;
        }

        internal static void RefreshTree(GameObject g)
        {
            if (g == null) return;
            foreach (Component c in g.components.ToArray()) RefreshComponent(c);
            foreach (Transform t in g.transform.children.ToArray()) RefreshTree(t.gameObject);
        }

        // Awake the first time the object is active; OnEnable / OnDisable as active-and-enabled changes; coroutines stop when inactive.
        internal static void RefreshComponent(Component c)
        {
            if (c.destroyed || c.pending || Object.IsNull(c.go)) return;
            bool active = c.go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                CallLife(c, "Awake");
                if (c.destroyed) return;
                active = c.go.activeInHierarchy;
            }
            Behaviour b = c as Behaviour;
            if (b == null) return;
            bool want = active && b.en && c.awoken;
            if (want && !b.live) { b.live = true; CallLife(b, "OnEnable"); }
            else if (!want && b.live) { b.live = false; CallLife(b, "OnDisable"); }
            if (!active && b is MonoBehaviour) StopRoutines((MonoBehaviour)b, null);
        }

        internal static Component InChildren(GameObject g, Type t)
        {
            if (!g.activeInHierarchy) return null;
            Component c = g.GetComponent(t);
            if (c != null) return c;
            foreach (Transform child in g.transform.children.ToArray())
            {
                c = InChildren(child.gameObject, t);
                if (c != null) return c;
            }
            return null;
        }

        internal static void QueueDestroy(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
        }

        static void DestroyComponentNow(Component c)
        {
            if (c.destroyed) return;
            Behaviour b = c as Behaviour;
            if (b != null && b.live) { b.live = false; CallLife(b, "OnDisable"); }
            if (c.awoken) CallLife(c, "OnDestroy");
            c.destroyed = true;
            c.go.components.Remove(c);
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null) { StopRoutines(m, null); CancelInvokes(m, null); }
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
            foreach (Component c in g.components.ToArray()) if (!(c is Transform)) DestroyComponentNow(c);
            Transform tr = g.transform;
            if (tr.parentT != null) tr.parentT.children.Remove(tr);
            tr.destroyed = true;
            g.destroyed = true;
            objects.Remove(g);
        }

        static bool Kept(GameObject g)
        {
            if (g.keep) return true;
            foreach (Transform t in g.transform.children) if (Kept(t.gameObject)) return true;
            return false;
        }

        internal static void RequestLevel(string name)
        {
            if (name == null || !levels.ContainsKey(name))
            { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered."); return; }
            pendingLevel = name;
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    if (o is GameObject) DestroyNow((GameObject)o);
                    else if (o is Component) DestroyComponentNow((Component)o);
                    else o.destroyed = true;
                }
            }
            if (pendingLevel == null) return;
            string level = pendingLevel;
            pendingLevel = null;
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parentT == null && !Kept(g)) DestroyNow(g);
            loadedLevel = level;
            Print("[level] " + level);
            Build(levels[level]);
        }

        // ---- Instantiate: a copy of the hierarchy; references inside it point to the copies ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) { Debug.LogError("Instantiate: the object to instantiate is null."); return null; }
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null) return original.ShallowCopy();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = position ?? src.transform.position;
            if (rotation.HasValue) root.transform.localRotation = rotation.Value;
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
            if (buildDepth > 0) foreach (KeyValuePair<Component, Component> p in pairs) { p.Value.pending = true; pendingBuild.Add(p.Value); }
            else RefreshTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(s.name);
            g.activeField = s.activeField;
            g.tag = s.tag;
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            if (parent != null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
            foreach (Component c in s.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component d = Create(g, c.GetType());
                if (d == null) continue;
                if (c is Behaviour) ((Behaviour)d).en = ((Behaviour)c).en;
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform t in s.transform.children.ToArray()) CloneTree(t.gameObject, g.transform, map, pairs);
            return g;
        }

        // Stand-in components copy all their fields; game scripts copy what Unity serializes (public or [SerializeField]).
        static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            for (Type t = s.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!stub && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || !Serialized(f.FieldType))) continue;
                    f.SetValue(d, CopyValue(f.GetValue(s), map, 0));
                }
            }
        }

        static bool PlainClass(Type t)
        {
            return t.IsClass && t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && t != typeof(object) && (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        static bool Serialized(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            return PlainClass(t);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            Array a = v as Array;
            if (a != null)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) nl.Add(CopyValue(x, map, depth));
                return nl;
            }
            if (depth < 8 && PlainClass(t))
            {
                object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                for (Type ty = t; ty != null && ty != typeof(object); ty = ty.BaseType)
                    foreach (FieldInfo f in ty.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }

        // ---- script calls: found by reflection, public or not; an exception is logged and the game goes on ----
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            MethodInfo found;
            if (methodCache.TryGetValue((type, name, argCount), out found)) return found;
            for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (argCount < 0 || m.GetParameters().Length == argCount)) { found = m; break; }
            methodCache[(type, name, argCount)] = found;
            return found;
        }

        internal static object Run(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (Exception e) { LogException(e); }
            return null;
        }

        static void CallLife(Component c, string name)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = FindMethod(c.GetType(), name, 0);
            if (m == null) return;
            IEnumerator it = Run(m, c, null) as IEnumerator;
            if (it != null) StartRoutine((MonoBehaviour)c, it, name);
        }

        // Calls a method by name on a script with these arguments (NGUI's EventDelegate); a missing argument is the type's default.
        internal static void CallByName(MonoBehaviour target, string methodName, object[] args)
        {
            if (Object.IsNull(target)) return;
            MethodInfo m = FindMethod(target.GetType(), methodName, args.Length);
            if (m == null) { Debug.LogError("Could not call " + target.GetType().Name + "." + methodName + ": no such method"); return; }
            ParameterInfo[] ps = m.GetParameters();
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                if (args[i] == null) { if (pt.IsValueType) args[i] = Activator.CreateInstance(pt); }
                else if (!Convert(ref args[i], pt)) { Debug.LogError("Could not call " + target.GetType().Name + "." + methodName + ": " + args[i] + " is not a " + pt.Name); return; }
            }
            Run(m, target, args);
        }

        internal static int ParameterCount(MonoBehaviour target, string methodName)
        {
            MethodInfo m = Object.IsNull(target) || methodName == null ? null : FindMethod(target.GetType(), methodName, -1);
            return m == null ? 0 : m.GetParameters().Length;
        }

        internal static void Send(GameObject g, string methodName, object value, bool hasValue, bool requireReceiver)
        {
            if (Object.IsNull(g)) return;
            bool found = false;
            foreach (Component c in g.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                Type t = c.GetType();
                MethodInfo m = hasValue ? (FindMethod(t, methodName, 1) ?? FindMethod(t, methodName, 0))
                                        : (FindMethod(t, methodName, 0) ?? FindMethod(t, methodName, 1));
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    object a = value;
                    if (!hasValue || !Convert(ref a, ps[0].ParameterType))
                    {
                        Debug.LogError("Failed to call function " + methodName + " of class " + t.Name + ": " + (hasValue ? "the argument " + value + " is not a " + ps[0].ParameterType.Name : "it needs an argument"));
                        continue;
                    }
                    args = new[] { a };
                }
                Run(m, c, args);
            }
            if (!found && requireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static bool Convert(ref object a, Type pt)
        {
            if (a == null) return !pt.IsValueType;
            if (pt.IsInstanceOfType(a)) return true;
            try
            {
                if (pt.IsEnum && a is string) { a = Enum.Parse(pt, (string)a, true); return true; }
                if (a is IConvertible && typeof(IConvertible).IsAssignableFrom(pt)) { a = System.Convert.ChangeType(a, pt, CultureInfo.InvariantCulture); return true; }
            }
            catch (Exception) { }
            return false;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float rate)
        {
            MethodInfo m = FindMethod(owner.GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called."); return; }
            invokes.Add(new InvokeEntry { owner = owner, method = m, due = time + delay, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, owner) && (methodName == null || e.method.Name == methodName)) e.cancelled = true;
        }

        static void RunInvokes()
        {
            List<InvokeEntry> due = new List<InvokeEntry>();
            foreach (InvokeEntry e in invokes) if (e.due <= time + 1e-6) due.Add(e);
            foreach (InvokeEntry e in due)
            {
                if (e.cancelled) continue;
                if (Object.IsNull(e.owner)) { e.cancelled = true; continue; }
                if (e.rate >= 0) e.due += Math.Max(e.rate, 0.001); else e.cancelled = true;
                Run(e.method, e.owner, null);
            }
            invokes.RemoveAll(e => e.cancelled || Object.IsNull(e.owner));
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator it, string methodName)
        {
            if (it == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (Object.IsNull(owner.go) || !owner.go.activeInHierarchy)
            { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); return null; }
            Routine r = new Routine { owner = owner, it = it, methodName = methodName };
            r.handle = new Coroutine { routine = r };
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        internal static Coroutine StartRoutineByName(MonoBehaviour owner, string methodName, object value, bool hasValue)
        {
            MethodInfo m = FindMethod(owner.GetType(), methodName, hasValue ? 1 : 0);
            object a = value;
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType) || (hasValue && !Convert(ref a, m.GetParameters()[0].ParameterType)))
            { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator it = Run(m, owner, hasValue ? new[] { a } : null) as IEnumerator;
            return it == null ? null : StartRoutine(owner, it, methodName);
        }

        internal static void StopRoutines(MonoBehaviour owner, string methodName)
        {
            foreach (Routine r in routines)
                if (ReferenceEquals(r.owner, owner) && (methodName == null || r.methodName == methodName)) r.done = true;
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.it.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more || r.done) { r.done = true; return; }
            object y = r.it.Current;
            r.yieldFrame = frameCount;
            r.wait = y;
            if (y is WaitForSeconds) r.until = time + ((WaitForSeconds)y).seconds;
            else if (y is IEnumerator) r.wait = StartRoutine(r.owner, (IEnumerator)y, null);
        }

        static bool Ready(Routine r)
        {
            if (frameCount <= r.yieldFrame) return false;
            if (r.wait is WaitForSeconds) return time >= r.until - 1e-6;
            if (r.wait is Coroutine) return ((Coroutine)r.wait).routine.done;
            if (r.wait is WWW) return ((WWW)r.wait).isDone;
            return true;
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.done) continue;
                if (Object.IsNull(r.owner) || !r.owner.go.activeInHierarchy) { r.done = true; continue; }
                if (Ready(r)) Step(r);
            }
            routines.RemoveAll(r => r.done);
        }

        // ---- input ----
        // The console's `point` object, while it is active and its collider (if any) is enabled.
        internal static GameObject HitObject()
        {
            if (Object.IsNull(pointed) || !pointed.activeInHierarchy) return null;
            Collider c = pointed.GetComponent<Collider>();
            return c != null && !c.enabled ? null : pointed;
        }
    }
}
