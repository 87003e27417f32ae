// Stand-in for the missing VCL form-resource reader (Classes.TReader / InitInheritedComponent as
// TCustomForm's constructor uses it): the forms' layout resources are missing, so each form's view
// is a text form file shipped beside the form's class as an embedded resource, and the stand-in
// form constructor (TCustomForm(Component AOwner)) loads it with FormView.Load.
//
// RESOURCE NAMING RULE: the resource's logical name is the form class's full name plus ".dfm",
// in the assembly that holds the class, e.g. for AboutFrm.TAboutForm:
//     <EmbeddedResource Include="../004_Elrevia/src/AboutFrm/TAboutForm.dfm" LogicalName="AboutFrm.TAboutForm.dfm" />
// A form whose class has no such resource takes its nearest base class's view; a form without any
// view starts empty (as a CreateNew form does). Each base class's view is read before the derived
// one's, so a derived view adds to (and may change) what its ancestor's view made.
//
// SUPPORTED SYNTAX (Delphi's text .dfm):
//     object MainForm: TMainForm            <- the form itself (its name; class name not checked)
//       Left = 200                          <- property = value
//       Caption = 'Ixrolor 1.0'
//       Font.Style = [fsBold]               <- dotted paths reach sub-objects (Font, Constraints, ...)
//       OnCreate = FormCreate               <- event: bound to the form's method of that name
//       object Panel1: TPanel               <- a component: created by class name, owned by the
//         Align = alTop                        form, stored in the form's field of the same name,
//         object Button1: TButton              placed in the enclosing object (SetParentComponent:
//           Caption = 'OK'                     for a control, Parent = the enclosing control)
//           Action = FileOpen1              <- component reference: resolved by name after all
//           OnClick = Button1Click             components exist (the form's name is the form)
//         end
//       end
//       object ComboBox1: TComboBox
//         Items.Strings = (                 <- string list: a TStrings property gets the lines
//           'one'                              (Items = ( ... ) works too)
//           'two')
//       end
//       object StatusBar1: TStatusBar
//         Panels = <                        <- collection: each item is Add()ed, then its
//           item                               properties are set
//             Width = 100
//           end>
//       end
//     end
// Values: integers (12, -3, $FF), floats (1.5), strings ('text', 'it''s', #13#10, joined with +),
// identifiers (True/False, enum members such as alClient/clBtnFace/poScreenCenter, component
// names, method names), sets ([fsBold, fsItalic], [] ), string lists ( 'a' 'b' ) and collections
// (< item ... end >). `inherited` and `inline` may stand for `object`. Unknown classes, properties
// and methods are errors naming the resource and line.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public static class FormView
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;

        /// <summary>The view resource name of a form class.</summary>
        public static string ResourceName(Type FormClass) { return FormClass.FullName + ".dfm"; }

        /// <summary>Loads the views of the form's class chain into the form.</summary>
        public static void Load(TCustomForm Form)
        {
            List<Type> chain = new List<Type>();
            for (Type t = Form.GetType(); t != null && t != typeof(TCustomForm); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                string name = ResourceName(t);
                using (Stream s = t.Assembly.GetManifestResourceStream(name))
                {
                    if (s == null) continue;
                    using (StreamReader r = new StreamReader(s, Encoding.UTF8))
                        Load(Form, r.ReadToEnd(), name);
                }
            }
        }

        /// <summary>Reads one view's text into the form.</summary>
        public static void Load(TCustomForm Form, string Text, string SourceName)
        {
            Node root = new Parser(Text, SourceName).ParseObject();
            Reader reader = new Reader(Form, SourceName);
            reader.Read(root);
        }

        // ---------------------------------------------------------------- the tree

        sealed class Node
        {
            public string Name, ClassName;
            public int Line;
            public readonly List<Prop> Props = new List<Prop>();
            public readonly List<Node> Children = new List<Node>();
        }

        sealed class Prop
        {
            public string Path;
            public Value Value;
            public int Line;
        }

        enum Kind { Number, String, Ident, Set, List, Collection }

        sealed class Value
        {
            public Kind Kind;
            public string Text;                       // Number, String, Ident
            public List<Value> Items;                 // Set (Idents), List
            public List<List<Prop>> CollectionItems;  // Collection
        }

        // ---------------------------------------------------------------- parser

        sealed class Parser
        {
            readonly string s;
            readonly string src;
            int p, line = 1;

            public Parser(string Text, string Source) { s = Text; src = Source; }

            Exception Error(string what) { return new FormatException(string.Format("{0}({1}): {2}", src, line, what)); }

            void Skip()
            {
                while (p < s.Length)
                {
                    char c = s[p];
                    if (c == '\n') { line++; p++; }
                    else if (char.IsWhiteSpace(c)) p++;
                    else if (c == '/' && p + 1 < s.Length && s[p + 1] == '/') { while (p < s.Length && s[p] != '\n') p++; }
                    else break;
                }
            }

            char Peek() { Skip(); return p < s.Length ? s[p] : '\0'; }

            string Ident()
            {
                Skip();
                int start = p;
                while (p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '_' || s[p] == '.')) p++;
                if (p == start) throw Error("identifier expected");
                return s.Substring(start, p - start);
            }

            void Expect(char c)
            {
                if (Peek() != c) throw Error("'" + c + "' expected");
                p++;
            }

            public Node ParseObject()
            {
                Node n = new Node();
                string kw = Ident();
                if (!kw.Equals("object", StringComparison.OrdinalIgnoreCase) && !kw.Equals("inherited", StringComparison.OrdinalIgnoreCase)
                    && !kw.Equals("inline", StringComparison.OrdinalIgnoreCase))
                    throw Error("'object' expected");
                n.Line = line;
                string first = Ident();
                if (Peek() == ':') { p++; n.Name = first; n.ClassName = Ident(); }
                else n.ClassName = first;
                // A bracketed child position after the class name, as in inherited Panel1: TPanel
                // [2], is skipped and never reorders the component. Delphi's reader uses that
                // number as the component's child position.
                if (Peek() == '[') { while (p < s.Length && s[p] != ']') p++; p++; }
                while (true)
                {
                    Skip();
                    int save = p, saveLine = line;
                    string word = Ident();
                    if (word.Equals("end", StringComparison.OrdinalIgnoreCase)) return n;
                    // inherited and inline are kept exactly as object, so Create later builds a
                    // new component for each of them. This happens even when an ancestor's view
                    // already made a component of that name. Delphi's reader instead finds the
                    // component the ancestor made and applies only the properties listed here.
                    if (word.Equals("object", StringComparison.OrdinalIgnoreCase) || word.Equals("inherited", StringComparison.OrdinalIgnoreCase)
                        || word.Equals("inline", StringComparison.OrdinalIgnoreCase))
                    {
                        p = save; line = saveLine;
                        n.Children.Add(ParseObject());
                        continue;
                    }
                    n.Props.Add(ParseProp(word));
                }
            }

            Prop ParseProp(string path)
            {
                Prop pr = new Prop { Path = path, Line = line };
                Expect('=');
                pr.Value = ParseValue();
                return pr;
            }

            Value ParseValue()
            {
                char c = Peek();
                if (c == '\'' || c == '#') return new Value { Kind = Kind.String, Text = ParseString() };
                if (c == '-' || c == '+' || c == '$' || char.IsDigit(c)) return new Value { Kind = Kind.Number, Text = ParseNumber() };
                if (c == '[')
                {
                    p++;
                    Value v = new Value { Kind = Kind.Set, Items = new List<Value>() };
                    while (Peek() != ']')
                    {
                        v.Items.Add(new Value { Kind = Kind.Ident, Text = Ident() });
                        if (Peek() == ',') p++;
                    }
                    p++;
                    return v;
                }
                if (c == '(')
                {
                    p++;
                    Value v = new Value { Kind = Kind.List, Items = new List<Value>() };
                    while (Peek() != ')')
                    {
                        if (p >= s.Length) throw Error("')' expected");
                        v.Items.Add(ParseValue());
                        if (Peek() == ',') p++;
                    }
                    p++;
                    return v;
                }
                if (c == '<')
                {
                    p++;
                    Value v = new Value { Kind = Kind.Collection, CollectionItems = new List<List<Prop>>() };
                    while (Peek() != '>')
                    {
                        string item = Ident();
                        if (!item.Equals("item", StringComparison.OrdinalIgnoreCase)) throw Error("'item' expected");
                        List<Prop> props = new List<Prop>();
                        while (true)
                        {
                            string word = Ident();
                            if (word.Equals("end", StringComparison.OrdinalIgnoreCase)) break;
                            props.Add(ParseProp(word));
                        }
                        v.CollectionItems.Add(props);
                    }
                    p++;
                    return v;
                }
                if (char.IsLetter(c) || c == '_') return new Value { Kind = Kind.Ident, Text = Ident() };
                // A braced hexadecimal block, such as Picture.Data = { ... }, ends here as "value
                // expected". Delphi's text form format accepts such binary property data and hands
                // it to the component's own reader.
                throw Error("value expected");
            }

            string ParseNumber()
            {
                Skip();
                int start = p;
                if (s[p] == '-' || s[p] == '+') p++;
                if (p < s.Length && s[p] == '$')
                {
                    p++;
                    int hs = p;
                    while (p < s.Length && Uri.IsHexDigit(s[p])) p++;
                    long v = long.Parse(s.Substring(hs, p - hs), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    return (s[start] == '-' ? -v : v).ToString(CultureInfo.InvariantCulture);
                }
                while (p < s.Length && (char.IsDigit(s[p]) || s[p] == '.' || s[p] == 'e' || s[p] == 'E'
                    || ((s[p] == '-' || s[p] == '+') && (s[p - 1] == 'e' || s[p - 1] == 'E')))) p++;
                return s.Substring(start, p - start);
            }

            string ParseString()
            {
                StringBuilder b = new StringBuilder();
                Skip();
                while (true)
                {
                    // Parts join only when adjacent ('a'#13'b') or through '+'.
                    char c = p < s.Length ? s[p] : '\0';
                    if (c == ' ' || c == '\t' || c == '\r' || c == '\n')
                    {
                        int save = p, saveLine = line;
                        if (Peek() == '+') c = '+';
                        else { p = save; line = saveLine; break; }
                    }
                    if (c == '\'')
                    {
                        p++;
                        while (true)
                        {
                            if (p >= s.Length || s[p] == '\n') throw Error("unterminated string");
                            if (s[p] == '\'')
                            {
                                if (p + 1 < s.Length && s[p + 1] == '\'') { b.Append('\''); p += 2; continue; }
                                p++;
                                break;
                            }
                            b.Append(s[p++]);
                        }
                    }
                    else if (c == '#')
                    {
                        p++;
                        int start = p;
                        while (p < s.Length && char.IsDigit(s[p])) p++;
                        b.Append((char)int.Parse(s.Substring(start, p - start), CultureInfo.InvariantCulture));
                    }
                    else if (c == '+')
                    {
                        int save = p, saveLine = line;
                        p++;
                        char n = Peek();
                        if (n != '\'' && n != '#') { p = save; line = saveLine; break; }
                    }
                    else break;
                }
                return b.ToString();
            }
        }

        // ---------------------------------------------------------------- reader

        static Dictionary<string, Type> Classes;

        /// <summary>The component class of a name: a Component subclass in the loaded assemblies
        /// (Elrevia.Vcl's first when names repeat).</summary>
        static Type FindClass(string Name)
        {
            // Any non-abstract, non-generic Component subclass is found by its simple name with no
            // registration, as long as its assembly was loaded when the table was first built.
            // Assemblies loaded later are never added. Delphi's FindClass knows only classes
            // passed to RegisterClass and raises EClassNotFound for any other.
            lock (typeof(FormView))
            {
                if (Classes == null)
                {
                    Classes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = a.GetTypes(); }
                        catch (ReflectionTypeLoadException e) { types = e.Types; }
                        foreach (Type t in types)
                        {
                            if (t == null || t.IsAbstract || !typeof(Component).IsAssignableFrom(t) || t.IsGenericTypeDefinition) continue;
                            Type old;
                            if (!Classes.TryGetValue(t.Name, out old) || (old.Namespace != "Elrevia.Vcl" && t.Namespace == "Elrevia.Vcl"))
                                Classes[t.Name] = t;
                        }
                    }
                }
                Type r;
                return Classes.TryGetValue(Name, out r) ? r : null;
            }
        }

        sealed class Reader
        {
            readonly TCustomForm form;
            readonly string src;
            readonly List<Action> fixups = new List<Action>();
            readonly List<Component> loaded = new List<Component>();

            public Reader(TCustomForm Form, string Source) { form = Form; src = Source; }

            Exception Error(int line, string what) { return new InvalidOperationException(string.Format("{0}({1}): {2}", src, line, what)); }

            public void Read(Node root)
            {
                form.DisableAlign();
                try
                {
                    if (!string.IsNullOrEmpty(root.Name)) TComponentHelper.SetName(form, root.Name);
                    Loading(form);
                    Fill(form, root);
                    foreach (Action f in fixups) f();
                }
                finally
                {
                    form.EnableAlign();
                }
                foreach (Component c in loaded)
                {
                    IComponentHelperMembers m = c as IComponentHelperMembers;
                    if (m != null) m.Loaded(); else TComponentHelper.Loaded(c);
                }
            }

            void Loading(Component c)
            {
                TComponentHelper.StateOf(c).Loading = true;
                loaded.Add(c);
            }

            void Fill(Component target, Node n)
            {
                foreach (Prop p in n.Props) SetProp(target, p.Path, p.Value, p.Line);
                foreach (Node child in n.Children) Create(target, child);
            }

            void Create(Component parent, Node n)
            {
                Component c = null;
                FieldInfo field = n.Name == null ? null : form.GetType().GetField(n.Name, Inst);
                Type t = FindClass(n.ClassName);
                if (t == null) throw Error(n.Line, "class " + n.ClassName + " not found");
                ConstructorInfo ctor = null;
                foreach (ConstructorInfo ci in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] ps = ci.GetParameters();
                    if (ps.Length >= 1 && ps[0].ParameterType.IsAssignableFrom(form.GetType())
                        && Array.TrueForAll(ps, q => q.Position == 0 || q.IsOptional))
                    { ctor = ci; if (ps.Length == 1) break; }
                }
                if (ctor == null) throw Error(n.Line, "class " + n.ClassName + " has no (Component AOwner) constructor");
                object[] args = new object[ctor.GetParameters().Length];
                args[0] = form;
                for (int i = 1; i < args.Length; i++) args[i] = ctor.GetParameters()[i].DefaultValue;
                c = (Component)ctor.Invoke(args);
                if (n.Name != null) TComponentHelper.SetName(c, n.Name);
                Loading(c);
                if (field != null)
                {
                    if (!field.FieldType.IsInstanceOfType(c)) throw Error(n.Line, "field " + n.Name + " is not a " + n.ClassName);
                    field.SetValue(form, c);
                }
                if (parent != null && parent != c)
                {
                    MethodInfo spc = c.GetType().GetMethod("SetParentComponent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Component) }, null);
                    if (spc != null) spc.Invoke(c, new object[] { parent });
                    else if (c is TControl && parent is TWinControl) ((TControl)c).Parent = (TWinControl)parent;
                }
                Fill(c, n);
            }

            /// <summary>Walks a dotted path to the object that holds its last part.</summary>
            void SetProp(object target, string path, Value v, int line)
            {
                string[] parts = path.Split('.');
                object obj = target;
                for (int i = 0; i < parts.Length - 1; i++)
                {
                    if (i == parts.Length - 2 && parts[i + 1].Equals("Strings", StringComparison.OrdinalIgnoreCase) && v.Kind == Kind.List)
                    {
                        SetValue(obj, parts[i], v, line);
                        return;
                    }
                    object next = GetMember(obj, parts[i]);
                    if (next == null) throw Error(line, "property " + string.Join(".", parts, 0, i + 1) + " not found or nil");
                    obj = next;
                }
                if (parts[parts.Length - 1].Equals("Strings", StringComparison.OrdinalIgnoreCase) && v.Kind == Kind.List && obj != target)
                {
                    FillStrings(obj, v, line);
                    return;
                }
                SetValue(obj, parts[parts.Length - 1], v, line);
            }

            static object GetMember(object obj, string name)
            {
                PropertyInfo pi = FindProperty(obj.GetType(), name);
                if (pi != null && pi.GetIndexParameters().Length == 0 && pi.CanRead) return pi.GetValue(obj, null);
                FieldInfo fi = obj.GetType().GetField(name, Inst);
                if (fi != null) return fi.GetValue(obj);
                MethodInfo get = obj.GetType().GetMethod("get_" + name, Inst, null, Type.EmptyTypes, null);
                return get != null ? get.Invoke(obj, null) : null;
            }

            static PropertyInfo FindProperty(Type t, string name)
            {
                for (Type k = t; k != null; k = k.BaseType)
                {
                    PropertyInfo pi = k.GetProperty(name, Inst | BindingFlags.DeclaredOnly);
                    if (pi != null && pi.GetIndexParameters().Length == 0) return pi;
                }
                return null;
            }

            /// <summary>Sets one member: a settable property, else a set_ method, else a field,
            /// else an event.</summary>
            void SetValue(object obj, string name, Value v, int line)
            {
                Type t = obj.GetType();
                PropertyInfo pi = FindProperty(t, name);
                MethodInfo setter = null;
                FieldInfo fi = null;
                EventInfo ei = null;
                Type type;
                if (pi != null && pi.CanWrite) type = pi.PropertyType;
                else if ((setter = FindSetter(t, name)) != null) type = setter.GetParameters()[0].ParameterType;
                else if ((fi = t.GetField(name, Inst)) != null) type = fi.FieldType;
                else if ((ei = t.GetEvent(name, Inst)) != null) type = ei.EventHandlerType;
                else if (pi != null) type = pi.PropertyType;   // read-only: a list or collection to fill
                else throw Error(line, "property " + name + " not found in " + t.Name);

                Action<object> assign = value =>
                {
                    if (pi != null && pi.CanWrite) pi.SetValue(obj, value, null);
                    else if (setter != null) setter.Invoke(obj, new[] { value });
                    else if (fi != null) fi.SetValue(obj, value);
                    else if (ei != null) ei.AddEventHandler(obj, (Delegate)value);
                };

                if (v.Kind == Kind.List || v.Kind == Kind.Collection)
                {
                    object current = pi != null && pi.CanRead ? pi.GetValue(obj, null) : GetMember(obj, name);
                    if (current == null) throw Error(line, "property " + name + " is nil");
                    if (v.Kind == Kind.List) FillStrings(current, v, line);
                    else FillCollection(current, v, line);
                    return;
                }
                if (typeof(Delegate).IsAssignableFrom(type))
                {
                    if (v.Kind != Kind.Ident) throw Error(line, "method name expected for " + name);
                    assign(Bind(type, v.Text, line));
                    return;
                }
                if (v.Kind == Kind.Ident && !type.IsValueType && type != typeof(string) && !type.IsEnum)
                {
                    string refName = v.Text;
                    fixups.Add(() => assign(FindReference(refName, line)));
                    return;
                }
                assign(Convert(v, type, line));
            }

            static MethodInfo FindSetter(Type t, string name)
            {
                foreach (MethodInfo m in t.GetMethods(Inst))
                    if (m.Name.Equals("set_" + name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == 1 && m.ReturnType == typeof(void))
                        return m;
                return null;
            }

            object FindReference(string name, int line)
            {
                if (name.Equals("nil", StringComparison.OrdinalIgnoreCase)) return null;
                if (name.Equals(TComponentHelper.GetName(form), StringComparison.OrdinalIgnoreCase)) return form;
                // A reference is resolved only against this form's name or one of its own
                // components. A dotted name such as DataModule1.Query1 gives "component ... not
                // found" here. Delphi's reader keeps such a cross-module reference as a global
                // fixup and resolves it once that form or data module exists.
                Component c = TComponentHelper.FindComponent(form, name);
                if (c == null) throw Error(line, "component " + name + " not found");
                return c;
            }

            /// <summary>A delegate of the event's type on the form's method of that name.</summary>
            Delegate Bind(Type delegateType, string method, int line)
            {
                MethodInfo invoke = delegateType.GetMethod("Invoke");
                int count = invoke.GetParameters().Length;
                for (Type k = form.GetType(); k != null; k = k.BaseType)
                    foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name.Equals(method, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == count)
                        {
                            Delegate d = Delegate.CreateDelegate(delegateType, form, m, false);
                            if (d != null) return d;
                        }
                throw Error(line, "method " + method + " (" + delegateType.Name + ") not found in " + form.GetType().Name);
            }

            void FillStrings(object strings, Value v, int line)
            {
                MethodInfo clear = strings.GetType().GetMethod("Clear", Type.EmptyTypes);
                MethodInfo add = strings.GetType().GetMethod("Add", new[] { typeof(string) });
                if (clear == null || add == null) throw Error(line, strings.GetType().Name + " is not a string list");
                clear.Invoke(strings, null);
                foreach (Value item in v.Items) add.Invoke(strings, new object[] { (string)Convert(item, typeof(string), line) });
            }

            void FillCollection(object collection, Value v, int line)
            {
                MethodInfo clear = collection.GetType().GetMethod("Clear", Type.EmptyTypes);
                MethodInfo add = collection.GetType().GetMethod("Add", Type.EmptyTypes);
                if (add == null) throw Error(line, collection.GetType().Name + " is not a collection");
                if (clear != null) clear.Invoke(collection, null);
                foreach (List<Prop> props in v.CollectionItems)
                {
                    object item = add.Invoke(collection, null);
                    foreach (Prop p in props) SetProp(item, p.Path, p.Value, p.Line);
                }
            }

            object Convert(Value v, Type type, int line)
            {
                try
                {
                    if (type == typeof(object)) return v.Text;
                    if (type == typeof(string))
                        return v.Text;
                    if (type == typeof(bool))
                        return v.Kind == Kind.Ident ? bool.Parse(v.Text) : v.Text != "0";
                    if (type.IsEnum)
                    {
                        if (v.Kind == Kind.Set)
                        {
                            long bits = 0;
                            foreach (Value e in v.Items) bits |= System.Convert.ToInt64(Enum.Parse(type, e.Text, true));
                            return Enum.ToObject(type, bits);
                        }
                        if (v.Kind == Kind.Number) return Enum.ToObject(type, long.Parse(v.Text, CultureInfo.InvariantCulture));
                        return Enum.Parse(type, v.Text, true);
                    }
                    if (type.IsPrimitive || type == typeof(decimal))
                    {
                        if (v.Kind == Kind.Number) return System.Convert.ChangeType(double.Parse(v.Text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
                        throw new FormatException("number expected");
                    }
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public))
                    {
                        if ((m.Name != "op_Implicit" && m.Name != "op_Explicit") || m.ReturnType != type) continue;
                        Type from = m.GetParameters()[0].ParameterType;
                        if (from == typeof(string) || (from.IsPrimitive && v.Kind == Kind.Number) || from.IsEnum)
                            return m.Invoke(null, new[] { Convert(v, from, line) });
                    }
                }
                catch (Exception e) when (!(e is InvalidOperationException))
                {
                    throw Error(line, "value " + (v.Text ?? v.Kind.ToString()) + " does not fit " + type.Name + ": " + e.Message);
                }
                throw Error(line, "value " + (v.Text ?? v.Kind.ToString()) + " does not fit " + type.Name);
            }
        }
    }
}
