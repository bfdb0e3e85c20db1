// Stand-in for Unity (UnityEngine): the player's hands and eyes on the console (frames, seconds, call, set, key, button, find, screen).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class ConsolePlayer
    {
        /// <summary>
        /// key and button only fill the pending sets. RunFrames moves them into s_Keys and
        /// s_Actions for one frame. Action names match regardless of case.
        /// </summary>
        private static HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static HashSet<string> s_PendingActions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static HashSet<string> s_Actions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Name-to-type cache, rebuilt by FindType whenever the number of loaded assemblies
        /// changes.
        /// </summary>
        private static Dictionary<string, Type> s_Types;
        private static int s_AssemblyCount;

        // Exceptions (and failed commands) counted since the start or the last Reset.
        public static int ExceptionCount { get; private set; }

        // True once Application.Quit was called.
        public static bool HasQuit { get; private set; }

        // Reads commands until the end of input or Application.Quit; prints "N exceptions"; returns 1 when N > 0.
        public static int Run(TextReader input)
        {
            string line;
            // Lines after Application.Quit stay unread.
            while (!HasQuit && (line = input.ReadLine()) != null)
            {
                Execute(line);
            }
            if (HasQuit)
            {
                Console.WriteLine("Application quit");
            }
            Console.WriteLine(ExceptionCount + " exceptions");
            Console.Out.Flush();
            // Doubles as the exit code: 0 only when no command failed and nothing threw.
            return ExceptionCount > 0 ? 1 : 0;
        }

        // Runs one command line (as Run does for each line).
        public static void Execute(string commandLine)
        {
            List<string> words = new List<string>();
            List<bool> quoted = new List<bool>();
            string error = Split(commandLine, words, quoted);
            // A blank or comment-only line is neither echoed nor counted.
            if (words.Count == 0 && error == null)
            {
                return;
            }
            Console.WriteLine("> " + commandLine.Trim());
            // An unclosed quote is reported before any word runs, and counts like any other error.
            if (error != null)
            {
                Fail(error);
                return;
            }
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "frames":
                        RunFrames(ParseInt(words, 1));
                        break;
                    case "seconds":
                        if (words.Count < 2)
                        {
                            throw new FormatException("seconds needs a number");
                        }
                        // Rounds up to whole frames. The 1e-6 keeps a quotient that floats just
                        // over a whole number from adding a frame. If FrameSeconds were 1/60,
                        // `seconds 0.5` would run 30 frames and `seconds 0.51` 31. Zero or a
                        // negative time runs none.
                        RunFrames((int)Math.Ceiling(double.Parse(words[1], CultureInfo.InvariantCulture) / EngineLoop.FrameSeconds - 1e-6));
                        break;
                    case "call":
                        Call(words, quoted);
                        break;
                    case "set":
                        Set(words, quoted);
                        break;
                    case "key":
                        if (words.Count < 2)
                        {
                            throw new FormatException("key needs a KeyCode name");
                        }
                        // An unknown name makes Enum.Parse throw ArgumentException, which is
                        // reported as an error.
                        s_PendingKeys.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                        break;
                    case "button":
                        if (words.Count < 2)
                        {
                            throw new FormatException("button needs an action name");
                        }
                        s_PendingActions.Add(words[1]);
                        break;
                    case "find":
                        Find(words);
                        break;
                    case "screen":
                        Screen();
                        break;
                    default:
                        Fail("unknown command '" + words[0] + "'");
                        break;
                }
            }
            catch (ConsoleCommandException e)
            {
                Fail(e.Message);
            }
            catch (FormatException e)
            {
                Fail(e.Message);
            }
            catch (ArgumentException e)
            {
                Fail(e.Message);
            }
            catch (Exception e)
            {
                // Anything else, such as an OverflowException from an over-large `frames` count,
                // is printed in full. Both kinds add to ExceptionCount.
                ReportException(e, "command '" + commandLine.Trim() + "'");
            }
            // Runs after failed commands too, so objects destroyed by a call or set are gone
            // before the next line.
            EngineLoop.ProcessDestroys();
        }

        // Forgets every object and the clock, keys, clipboard and counts (the registered scenes stay).
        public static void Reset()
        {
            EngineLoop.Reset();
            Resources.Clear();
            UnityEngine.Random.Reseed();
            GUIUtility.systemCopyBuffer = "";
            Application.targetFrameRate = -1;
            s_PendingKeys.Clear();
            s_Keys.Clear();
            s_PendingActions.Clear();
            s_Actions.Clear();
            ExceptionCount = 0;
            HasQuit = false;
        }

        // A Rewired action pressed by `button` for this frame.
        public static bool IsActionDown(string action)
        {
            // A null action is never pressed.
            return action != null && s_Actions.Contains(action);
        }

        internal static bool IsKeyDown(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        internal static bool AnyInputThisFrame()
        {
            // True only during a frame that had a key or button queued for it.
            return s_Keys.Count > 0 || s_Actions.Count > 0;
        }

        internal static void RequestQuit()
        {
            HasQuit = true;
        }

        internal static void ReportException(Exception e, string where)
        {
            // Counted like Fail, but prints the whole exception with its stack trace, not just a
            // message.
            ExceptionCount++;
            Console.WriteLine("Exception in " + where + ": " + e);
        }

        private static void Fail(string message)
        {
            ExceptionCount++;
            Console.WriteLine("Error: " + message);
        }

        private static void RunFrames(int count)
        {
            // Pending input is swapped in at the start of each frame and cleared at its end, so a
            // queued key or button is down for exactly the next frame. Input queued by several
            // commands arrives together. With `frames 0` it stays queued. Swapping reuses the two
            // sets instead of allocating.
            for (int i = 0; i < count && !HasQuit; i++)
            {
                HashSet<KeyCode> keys = s_Keys;
                s_Keys = s_PendingKeys;
                s_PendingKeys = keys;
                s_PendingKeys.Clear();
                HashSet<string> actions = s_Actions;
                s_Actions = s_PendingActions;
                s_PendingActions = actions;
                s_PendingActions.Clear();
                EngineLoop.RunFrame();
                s_Keys.Clear();
                s_Actions.Clear();
            }
        }

        private static int ParseInt(List<string> words, int index)
        {
            if (words.Count <= index)
            {
                // words[0] always exists here, since Execute returns on an empty line.
                throw new FormatException(words[0] + " needs a number");
            }
            return int.Parse(words[index], CultureInfo.InvariantCulture);
        }

        // Words split on spaces; "double quotes" keep spaces (\" and \\ inside); a word starting with # begins a comment.
        private static string Split(string line, List<string> words, List<bool> quoted)
        {
            int i = 0;
            while (i < line.Length)
            {
                char c = line[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                // # starts a comment only at the start of a word, so T#1 stays one word.
                if (c == '#')
                {
                    break;
                }
                StringBuilder word = new StringBuilder();
                // A quoted word ends at its closing quote even with no space after it: "ab"cd
                // gives ab and cd.
                if (c == '"')
                {
                    i++;
                    bool closed = false;
                    while (i < line.Length)
                    {
                        char d = line[i++];
                        if (d == '\\' && i < line.Length)
                        {
                            char e = line[i++];
                            // Only \n is translated. Any other escaped character is taken
                            // literally.
                            word.Append(e == 'n' ? '\n' : e);
                        }
                        else if (d == '"')
                        {
                            closed = true;
                            break;
                        }
                        else
                        {
                            word.Append(d);
                        }
                    }
                    if (!closed)
                    {
                        return "unclosed quote";
                    }
                    words.Add(word.ToString());
                    // quoted runs parallel to words so Convert can tell a quoted "null" or name
                    // from a bare one.
                    quoted.Add(true);
                    continue;
                }
                // A quote inside an unquoted word is kept as a plain character.
                while (i < line.Length && !char.IsWhiteSpace(line[i]))
                {
                    word.Append(line[i++]);
                }
                words.Add(word.ToString());
                quoted.Add(false);
            }
            return null;
        }

        // ---- finding types and objects ----

        private static Type FindType(string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // The assembly count is the only check for whether the cache is stale.
            if (s_Types == null || assemblies.Length != s_AssemblyCount)
            {
                s_AssemblyCount = assemblies.Length;
                s_Types = new Dictionary<string, Type>();
                Dictionary<string, int> ranks = new Dictionary<string, int>();
                foreach (Assembly assembly in assemblies)
                {
                    string assemblyName = assembly.GetName().Name;
                    bool runtime = assemblyName.StartsWith("System", StringComparison.Ordinal) || assemblyName.StartsWith("Microsoft", StringComparison.Ordinal) || assemblyName == "mscorlib" || assemblyName == "netstandard" || assemblyName.StartsWith("xunit", StringComparison.Ordinal);
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        // Types that failed to load come back null here and are skipped below.
                        types = e.Types;
                    }
                    foreach (Type type in types)
                    {
                        // Open generic types and non-public nested types can't be named.
                        if (type == null || type.IsGenericTypeDefinition || type.IsNested && !type.IsNestedPublic)
                        {
                            continue;
                        }
                        // The game's own classes first, then the stand-ins, then the runtime's.
                        int rank = runtime ? 2 : (type.Namespace == null ? 0 : 1);
                        int old;
                        // A short name goes to the lowest rank, and the first type seen wins a
                        // tie. A game class Image would win over UnityEngine.UI.Image, which stays
                        // reachable by its full name.
                        if (!ranks.TryGetValue(type.Name, out old) || rank < old)
                        {
                            ranks[type.Name] = rank;
                            s_Types[type.Name] = type;
                        }
                        if (type.FullName != null && !s_Types.ContainsKey(type.FullName))
                        {
                            s_Types[type.FullName] = type;
                        }
                    }
                }
            }
            Type found;
            if (!s_Types.TryGetValue(name, out found))
            {
                throw new ConsoleCommandException("no class named '" + name + "'");
            }
            return found;
        }

        private static List<Object> Instances(Type type)
        {
            return EngineLoop.LiveObjects(type, true, false);
        }

        // "T" or "T#i": the i-th live object of class T (from 0, in creation order, active or not).
        private static Object Instance(string spec)
        {
            // A missing or non-numeric index after # throws FormatException, which Execute reports
            // as an error.
            int hash = spec.LastIndexOf('#');
            string typeName = hash < 0 ? spec : spec.Substring(0, hash);
            int index = hash < 0 ? 0 : int.Parse(spec.Substring(hash + 1), CultureInfo.InvariantCulture);
            Type type = FindType(typeName);
            List<Object> found = Instances(type);
            if (index < 0 || index >= found.Count)
            {
                throw new ConsoleCommandException("no " + typeName + "#" + index + " (there are " + found.Count + ")");
            }
            return found[index];
        }

        private static string PathOf(Object obj)
        {
            Component component = obj as Component;
            GameObject gameObject = component != null ? component.m_GameObject : obj as GameObject;
            // Objects with a GameObject show its path; anything else its m_Name.
            return gameObject != null ? EngineLoop.Path(gameObject) : obj.m_Name;
        }

        // ---- call and set ----

        private static void Call(List<string> words, List<bool> quoted)
        {
            if (words.Count < 3)
            {
                throw new ConsoleCommandException("call needs a class and a method");
            }
            string spec = words[1];
            string member = words[2];
            int argCount = words.Count - 3;
            Type type = FindType(spec.Contains("#") ? spec.Substring(0, spec.LastIndexOf('#')) : spec);
            List<MethodInfo> methods = new List<MethodInfo>();
            // Overloads come in reflection order, and the first whose arguments all convert is
            // invoked, not the best match.
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                if (method.Name == member && !method.IsGenericMethodDefinition)
                {
                    methods.Add(method);
                }
            }
            Object target = null;
            // Without #, an instance is fetched only when every overload is an instance method;
            // otherwise only static overloads are tried. With #, the instance is always fetched
            // and static overloads ignore it.
            bool needsTarget = !spec.Contains("#") ? methods.Exists(m => !m.IsStatic) && !methods.Exists(m => m.IsStatic) : true;
            if (methods.Count == 0)
            {
                // No method of that name: read a field or property instead.
                PrintMember(type, spec, member);
                return;
            }
            if (needsTarget)
            {
                // Fetched before any overload is matched, so a missing instance is an error even
                // when no overload would fit.
                target = Instance(spec);
            }
            foreach (MethodInfo method in methods)
            {
                if (!method.IsStatic && target == null)
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                int required = 0;
                foreach (ParameterInfo parameter in parameters)
                {
                    if (!parameter.IsOptional)
                    {
                        required++;
                    }
                }
                // Missing trailing arguments take the parameters' defaults: F(int a, int b = 2)
                // accepts one or two words.
                if (argCount < required || argCount > parameters.Length)
                {
                    continue;
                }
                object[] args = new object[parameters.Length];
                bool ok = true;
                for (int i = 0; i < parameters.Length && ok; i++)
                {
                    if (i < argCount)
                    {
                        // An object spec that names no live object throws here, which ends the
                        // whole call instead of trying the next overload.
                        ok = Convert(words[3 + i], quoted[3 + i], parameters[i].ParameterType, out args[i]);
                    }
                    else
                    {
                        args[i] = parameters[i].DefaultValue;
                    }
                }
                if (!ok)
                {
                    continue;
                }
                object result;
                try
                {
                    // DoNotWrapExceptions hands the method's own exception to the catch, so the
                    // report names it rather than TargetInvocationException.
                    result = method.Invoke(method.IsStatic ? null : target, BindingFlags.DoNotWrapExceptions, null, args, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    ReportException(e, "call " + spec + " " + member);
                    return;
                }
                // Void methods print nothing; a null result prints => null.
                if (method.ReturnType != typeof(void))
                {
                    Console.WriteLine("=> " + Show(result));
                }
                return;
            }
            // Also reached when only instance overloads exist for a spec without a target.
            throw new ConsoleCommandException("no " + type.Name + "." + member + " takes " + argCount + " argument(s) like these");
        }

        // `call T F` on a field or property prints its value.
        private static void PrintMember(Type type, string spec, string member)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            PropertyInfo property = type.GetProperty(member, flags);
            FieldInfo field = type.GetField(member, flags);
            if (property == null && field == null)
            {
                throw new ConsoleCommandException("no " + type.Name + "." + member);
            }
            // An instance member needs a live T or T#i.
            bool isStatic = property != null ? property.GetGetMethod().IsStatic : field.IsStatic;
            object target = isStatic ? null : Instance(spec);
            object value;
            try
            {
                value = property != null ? property.GetValue(target) : field.GetValue(target);
            }
            catch (TargetInvocationException e)
            {
                // Unwrapped so the getter's own exception is reported.
                ReportException(e.InnerException, "call " + spec + " " + member);
                return;
            }
            Console.WriteLine("=> " + Show(value));
        }

        private static void Set(List<string> words, List<bool> quoted)
        {
            if (words.Count != 4)
            {
                throw new ConsoleCommandException("set needs a class, a field and one value");
            }
            string spec = words[1];
            string member = words[2];
            Type type = FindType(spec.Contains("#") ? spec.Substring(0, spec.LastIndexOf('#')) : spec);
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            PropertyInfo property = type.GetProperty(member, flags);
            // A property takes precedence over a field of the same name, even a property without a
            // setter.
            FieldInfo field = property == null ? type.GetField(member, flags) : null;
            if ((property == null || property.GetSetMethod() == null) && field == null)
            {
                throw new ConsoleCommandException("no settable " + type.Name + "." + member);
            }
            Type valueType = property != null ? property.PropertyType : field.FieldType;
            object value;
            // The value is converted before the instance is looked up, so a bad value is reported
            // first.
            if (!Convert(words[3], quoted[3], valueType, out value))
            {
                throw new ConsoleCommandException("can't read '" + words[3] + "' as " + valueType.Name);
            }
            bool isStatic = property != null ? property.GetSetMethod().IsStatic : field.IsStatic;
            object target = isStatic ? null : Instance(spec);
            try
            {
                if (property != null)
                {
                    property.SetValue(target, value);
                }
                else
                {
                    field.SetValue(target, value);
                }
            }
            catch (TargetInvocationException e)
            {
                // The setter's own exception is reported and counted.
                ReportException(e.InnerException, "set " + spec + " " + member);
            }
        }

        // Numbers, bools, strings, enum names, null, and T#i for an engine object.
        private static bool Convert(string text, bool quoted, Type type, out object value)
        {
            value = null;
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (!quoted && text == "null")
                {
                    return true;
                }
                type = underlying;
            }
            if (type == typeof(string) || type == typeof(object))
            {
                // string and object parameters take the word as is; only a bare null becomes null.
                value = !quoted && text == "null" ? null : text;
                return true;
            }
            // A bare null is accepted for any reference type, engine objects included.
            if (!quoted && text == "null" && !type.IsValueType)
            {
                return true;
            }
            if (type == typeof(bool))
            {
                bool b;
                // Only true and false, in any case; 1 and 0 fail.
                if (bool.TryParse(text, out b))
                {
                    value = b;
                    return true;
                }
                return false;
            }
            if (type.IsEnum)
            {
                // Everything up to the last dot is dropped, so KeyCode.Space and space both work.
                // Names match regardless of case, and a number is taken as the underlying value.
                string name = text.Substring(text.LastIndexOf('.') + 1);
                object parsed;
                if (Enum.TryParse(type, name, true, out parsed))
                {
                    value = parsed;
                    return true;
                }
                return false;
            }
            if (type == typeof(char))
            {
                if (text.Length == 1)
                {
                    value = text[0];
                    return true;
                }
                return false;
            }
            // Every number goes through double. Integral types reject fractions, so 2.5 fails for
            // int while 2e3 gives 2000. An out-of-range value, such as 300 for byte, fails through
            // OverflowException.
            if (type.IsPrimitive || type == typeof(decimal))
            {
                double number;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return false;
                }
                bool integral = type != typeof(float) && type != typeof(double) && type != typeof(decimal);
                if (integral && number != Math.Floor(number))
                {
                    return false;
                }
                try
                {
                    value = System.Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }
            // Only bare words are read as T#i. If the object found isn't of the wanted type, its
            // GameObject or a component of that type on the same GameObject is used instead.
            if (typeof(Object).IsAssignableFrom(type) && !quoted)
            {
                Object found = Instance(text);
                if (type.IsInstanceOfType(found))
                {
                    value = found;
                    return true;
                }
                Component component = found as Component;
                GameObject gameObject = component != null ? component.m_GameObject : found as GameObject;
                if (gameObject != null && type == typeof(GameObject))
                {
                    value = gameObject;
                    return true;
                }
                if (gameObject != null && typeof(Component).IsAssignableFrom(type))
                {
                    value = gameObject.GetComponent(type);
                    // A GameObject without such a component fails the conversion.
                    return value != null;
                }
            }
            return false;
        }

        private static string Show(object value)
        {
            // Engine objects that test false as Object print null like a real null.
            if (value == null || (value is Object && !(Object)value))
            {
                return "null";
            }
            if (value is Object)
            {
                return value.ToString();
            }
            // Checked before IEnumerable, which string also is. The escaping mirrors Split, so the
            // output can be pasted back as a quoted word.
            if (value is string)
            {
                return "\"" + ((string)value).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
            }
            if (value is IEnumerable)
            {
                List<string> items = new List<string>();
                foreach (object item in (IEnumerable)value)
                {
                    items.Add(Show(item));
                }
                return "[" + string.Join(", ", items) + "]";
            }
            // Invariant culture keeps a decimal point, as in 1.5, whatever the machine's locale.
            if (value is IFormattable)
            {
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            }
            return value.ToString();
        }

        // ---- find and screen ----

        private static void Find(List<string> words)
        {
            if (words.Count < 2)
            {
                throw new ConsoleCommandException("find needs a class");
            }
            Type type = FindType(words[1]);
            List<Object> found = Instances(type);
            if (found.Count == 0)
            {
                Console.WriteLine("no " + words[1]);
            }
            for (int i = 0; i < found.Count; i++)
            {
                Component component = found[i] as Component;
                GameObject gameObject = component != null ? component.m_GameObject : found[i] as GameObject;
                // Objects without a GameObject show no state.
                string state = gameObject == null ? "" : (gameObject.activeInHierarchy ? " active" : " inactive");
                // The indices match Instance, so a printed T#i can be used in call and set
                // directly.
                Console.WriteLine(words[1] + "#" + i + " " + PathOf(found[i]) + state);
            }
        }

        // Each active object in an active hierarchy that shows a text or a sprite, with its path.
        private static void Screen()
        {
            Assembly standIns = typeof(Object).Assembly;
            Type[] textTypes = { standIns.GetType("TMPro.TMP_Text"), standIns.GetType("TMPro.TMP_InputField") };
            Type imageType = standIns.GetType("UnityEngine.UI.Image");
            // A copy is walked, so a change to the root list during the walk can't break the
            // enumeration.
            foreach (GameObject root in EngineLoop.roots.ToArray())
            {
                ShowTree(root, textTypes, imageType);
            }
        }

        private static void ShowTree(GameObject gameObject, Type[] textTypes, Type imageType)
        {
            // An inactive object hides its whole subtree, matching activeInHierarchy.
            if (gameObject.destroyed || !gameObject.m_ActiveSelf)
            {
                return;
            }
            List<string> shown = new List<string>();
            foreach (Component component in gameObject.components)
            {
                Behaviour behaviour = component as Behaviour;
                // Disabled behaviours show nothing; components that aren't Behaviours always
                // count.
                if (component.destroyed || (behaviour != null && !behaviour.enabled))
                {
                    continue;
                }
                foreach (Type textType in textTypes)
                {
                    if (textType != null && textType.IsInstanceOfType(component))
                    {
                        string text = textType.GetProperty("text").GetValue(component) as string;
                        // Empty texts and unnamed sprites are left out.
                        if (!string.IsNullOrEmpty(text))
                        {
                            shown.Add(Show(text));
                        }
                    }
                }
                if (imageType != null && imageType.IsInstanceOfType(component))
                {
                    Object sprite = imageType.GetProperty("sprite").GetValue(component) as Object;
                    if (sprite && !string.IsNullOrEmpty(sprite.name))
                    {
                        shown.Add("[" + sprite.name + "]");
                    }
                }
            }
            // Objects that show nothing print no line, but their children are still visited.
            if (shown.Count > 0)
            {
                Console.WriteLine(EngineLoop.Path(gameObject) + ": " + string.Join(" ", shown));
            }
            foreach (Transform child in gameObject.m_Transform.children.ToArray())
            {
                ShowTree(child.m_GameObject, textTypes, imageType);
            }
        }
    }
}
