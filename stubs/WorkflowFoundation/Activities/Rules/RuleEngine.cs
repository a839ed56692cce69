// Part of the WF3 stand-in (stubs/): the rules engine; reads the workflow's .rules resource into CodeDom and evaluates it by reflection.
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Workflow.ComponentModel;

namespace System.Workflow.Activities.Rules
{
    /// <summary>Runs the conditions and rule sets of a workflow's embedded resource "Full.Type.Name.rules".</summary>
    internal static class RuleEngine
    {
        /// <summary>Evaluations allowed for one run of a rule set before it is taken to loop.</summary>
        private const int MaxEvaluations = 1000;

        private static readonly Dictionary<Type, RuleFile> cache = new Dictionary<Type, RuleFile>();

        internal static bool EvaluateCondition(Activity root, string conditionName)
        {
            RuleFile file = Load(root.GetType());
            CodeExpression condition;
            if (conditionName == null || !file.Conditions.TryGetValue(conditionName, out condition))
                throw new InvalidOperationException("The rule condition '" + conditionName + "' is not in the resource '" + file.ResourceName + "'.");
            return new RuleEvaluator(root).Test(condition, "rule condition '" + conditionName + "'");
        }

        internal static void ExecuteRuleSet(Activity root, string ruleSetName)
        {
            RuleFile file = Load(root.GetType());
            RuleSetDefinition set;
            if (ruleSetName == null || !file.RuleSets.TryGetValue(ruleSetName, out set))
                throw new InvalidOperationException("The rule set '" + ruleSetName + "' is not in the resource '" + file.ResourceName + "'.");

            var evaluator = new RuleEvaluator(root);
            int evaluations = 0;
            int i = 0;
            while (i < set.Rules.Count)
            {
                RuleDefinition rule = set.Rules[i];
                if (++evaluations > MaxEvaluations)
                    throw new InvalidOperationException("The rule set '" + ruleSetName + "' evaluated more than " + MaxEvaluations + " rules; its rules keep re-triggering each other.");

                bool result = rule.Condition == null || evaluator.Test(rule.Condition, "condition of rule '" + rule.Name + "'");
                List<CodeStatement> actions = result ? rule.ThenActions : rule.ElseActions;
                var written = new HashSet<string>();
                foreach (CodeStatement action in actions)
                {
                    // Only the left side of a CodeAssignStatement counts as a write for chaining;
                    // WF3 also takes writes from method calls marked with RuleWrite or RuleInvoke
                    // attributes, and this stub has no such attributes.
                    if (evaluator.Execute(action) && action is CodeAssignStatement)
                    {
                        string path = RulePaths.PathOf(((CodeAssignStatement)action).Left);
                        if (path != null) written.Add(path);
                    }
                }

                // Forward chaining: an earlier rule whose condition reads a member changed here runs again.
                int next = i + 1;
                if (written.Count > 0)
                {
                    for (int j = 0; j < i; j++)
                    {
                        if (set.Rules[j].Reads.Any(r => written.Any(w => RulePaths.Overlap(r, w)))) { next = j; break; }
                    }
                }
                i = next;
            }
        }

        private static RuleFile Load(Type workflowType)
        {
            lock (cache)
            {
                RuleFile file;
                if (cache.TryGetValue(workflowType, out file)) return file;
                string name = workflowType.FullName + ".rules";
                using (Stream stream = workflowType.Assembly.GetManifestResourceStream(name))
                {
                    if (stream == null)
                        throw new InvalidOperationException("The workflow assembly '" + workflowType.Assembly.GetName().Name
                            + "' has no embedded resource '" + name + "' holding the rules of " + workflowType.FullName + ".");
                    file = RulesReader.Read(stream, name);
                }
                cache[workflowType] = file;
                return file;
            }
        }
    }

    internal sealed class RuleFile
    {
        public string ResourceName;
        public Dictionary<string, CodeExpression> Conditions = new Dictionary<string, CodeExpression>();
        public Dictionary<string, RuleSetDefinition> RuleSets = new Dictionary<string, RuleSetDefinition>();
    }

    internal sealed class RuleSetDefinition
    {
        public string Name;
        public List<RuleDefinition> Rules = new List<RuleDefinition>();
    }

    internal sealed class RuleDefinition
    {
        public string Name;
        public int Priority;
        public CodeExpression Condition;
        public List<CodeStatement> ThenActions = new List<CodeStatement>();
        public List<CodeStatement> ElseActions = new List<CodeStatement>();
        /// <summary>Member paths the condition reads, e.g. "this.Selection.SizeOz".</summary>
        public HashSet<string> Reads = new HashSet<string>();
    }

    /// <summary>Reads the rules markup: workflow elements by name, CodeDom elements generically by reflection.</summary>
    internal static class RulesReader
    {
        private const string WorkflowNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/workflow";

        public static RuleFile Read(Stream stream, string resourceName)
        {
            var doc = new XmlDocument();
            doc.Load(stream);
            XmlElement top = doc.DocumentElement;
            if (top.LocalName != "RuleDefinitions" || top.NamespaceURI != WorkflowNamespace)
                throw new InvalidOperationException("The resource '" + resourceName + "' does not start with a RuleDefinitions element in " + WorkflowNamespace + ".");

            var file = new RuleFile { ResourceName = resourceName };
            foreach (XmlElement conditions in Children(top, "RuleDefinitions.Conditions"))
                foreach (XmlElement condition in Children(conditions, "RuleExpressionCondition"))
                    file.Conditions[condition.GetAttribute("Name")] = ReadCondition(condition);

            foreach (XmlElement sets in Children(top, "RuleDefinitions.RuleSets"))
                foreach (XmlElement setElement in Children(sets, "RuleSet"))
                {
                    // Only the Name attribute of a RuleSet is read, so WF3's ChainingBehavior is
                    // ignored and every set here runs with the forward chaining of ExecuteRuleSet.
                    var set = new RuleSetDefinition { Name = setElement.GetAttribute("Name") };
                    foreach (XmlElement rules in Children(setElement, "RuleSet.Rules"))
                        foreach (XmlElement ruleElement in Children(rules, "Rule"))
                            set.Rules.Add(ReadRule(ruleElement));
                    // Descending priority; equal priorities keep their order in the file.
                    set.Rules = set.Rules.OrderByDescending(r => r.Priority).ToList();
                    file.RuleSets[set.Name] = set;
                }
            return file;
        }

        private static RuleDefinition ReadRule(XmlElement element)
        {
            // Only Name and Priority are read; the Active and ReevaluationBehavior attributes that
            // WF3 honours have no effect here, so a rule marked inactive still runs.
            var rule = new RuleDefinition { Name = element.GetAttribute("Name") };
            if (element.HasAttribute("Priority")) rule.Priority = int.Parse(element.GetAttribute("Priority"), CultureInfo.InvariantCulture);
            foreach (XmlElement holder in Children(element, "Rule.Condition"))
                foreach (XmlElement condition in Children(holder, "RuleExpressionCondition"))
                    rule.Condition = ReadCondition(condition);
            foreach (XmlElement holder in Children(element, "Rule.ThenActions"))
                rule.ThenActions.AddRange(ReadActions(holder));
            foreach (XmlElement holder in Children(element, "Rule.ElseActions"))
                rule.ElseActions.AddRange(ReadActions(holder));

            if (rule.Condition != null) RulePaths.CollectReads(rule.Condition, rule.Reads);
            return rule;
        }

        private static CodeExpression ReadCondition(XmlElement condition)
        {
            foreach (XmlElement holder in Children(condition, "RuleExpressionCondition.Expression"))
                return (CodeExpression)ReadObject(Single(holder));
            throw new InvalidOperationException("The rule condition '" + condition.GetAttribute("Name") + "' has no RuleExpressionCondition.Expression.");
        }

        private static IEnumerable<CodeStatement> ReadActions(XmlElement holder)
        {
            foreach (XmlElement action in Children(holder, null))
            {
                if (action.LocalName != "RuleStatementAction")
                    throw new NotSupportedException("The rule action '" + action.LocalName + "' is not supported; use RuleStatementAction.");
                foreach (XmlElement statement in Children(action, "RuleStatementAction.CodeDomStatement"))
                    yield return (CodeStatement)ReadObject(Single(statement));
            }
        }

        /// <summary>An object element: a type named by its clr-namespace; attributes and Type.Property elements set its properties.</summary>
        private static object ReadObject(XmlElement element)
        {
            Type type = ElementType(element);
            List<XmlElement> children = Children(element, null).ToList();
            if (children.Count == 0 && (type == typeof(string) || type.IsEnum || type.IsPrimitive || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan)))
                return ConvertText(element.InnerText, type);

            object value = Activator.CreateInstance(type);
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.Prefix == "xmlns" || attribute.Name == "xmlns" || attribute.NamespaceURI != "") continue;
                SetText(value, attribute.LocalName, attribute.Value);
            }
            foreach (XmlElement child in children)
            {
                int dot = child.LocalName.IndexOf('.');
                if (dot < 0)
                    throw new InvalidOperationException("Element '" + child.LocalName + "' inside " + type.Name + " is not a property element (Type.Property).");
                string name = child.LocalName.Substring(dot + 1);
                PropertyInfo property = type.GetProperty(name);
                if (property == null) throw new InvalidOperationException(type.Name + " has no property '" + name + "'.");
                List<XmlElement> items = Children(child, null).ToList();
                IList list = typeof(IList).IsAssignableFrom(property.PropertyType) ? property.GetValue(value, null) as IList : null;
                if (list != null)
                    foreach (XmlElement item in items) list.Add(ReadObject(item));
                else if (items.Count == 1)
                    property.SetValue(value, ReadObject(items[0]), null);
                else if (items.Count == 0)
                    SetText(value, name, child.InnerText);
                else
                    throw new InvalidOperationException("The property element " + child.LocalName + " holds more than one object.");
            }
            return value;
        }

        private static void SetText(object target, string name, string text)
        {
            PropertyInfo property = target.GetType().GetProperty(name);
            if (property == null) throw new InvalidOperationException(target.GetType().Name + " has no property '" + name + "'.");
            property.SetValue(target, ConvertText(text, property.PropertyType), null);
        }

        private static object ConvertText(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type.IsEnum) return Enum.Parse(type, text.Trim());
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text.Trim());
        }

        /// <summary>xmlns "clr-namespace:Name.Space;Assembly=..." + local name = the type.</summary>
        private static Type ElementType(XmlElement element)
        {
            string uri = element.NamespaceURI;
            if (!uri.StartsWith("clr-namespace:"))
                throw new InvalidOperationException("The element '" + element.Name + "' is not in a clr-namespace, so no type can be made from it.");
            string ns = uri.Substring("clr-namespace:".Length);
            int semicolon = ns.IndexOf(';');
            if (semicolon >= 0) ns = ns.Substring(0, semicolon);
            string fullName = ns + "." + element.LocalName;
            Type type = ns == "System.CodeDom" ? typeof(CodeObject).Assembly.GetType(fullName) : RuleTypes.Find(fullName, null);
            if (type == null) throw new InvalidOperationException("The type '" + fullName + "' of a rules element was not found.");
            return type;
        }

        private static XmlElement Single(XmlElement holder)
        {
            List<XmlElement> items = Children(holder, null).ToList();
            if (items.Count != 1) throw new InvalidOperationException("The element " + holder.LocalName + " must hold exactly one element.");
            return items[0];
        }

        private static IEnumerable<XmlElement> Children(XmlElement parent, string localName)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                var element = node as XmlElement;
                if (element != null && (localName == null || element.LocalName == localName)) yield return element;
            }
        }
    }

    /// <summary>Member paths such as "this.Selection.SuggestedType", for forward chaining.</summary>
    internal static class RulePaths
    {
        public static string PathOf(CodeExpression e)
        {
            if (e is CodeThisReferenceExpression) return "this";
            var property = e as CodePropertyReferenceExpression;
            if (property != null) { string t = PathOf(property.TargetObject); return t == null ? null : t + "." + property.PropertyName; }
            var field = e as CodeFieldReferenceExpression;
            if (field != null) { string t = PathOf(field.TargetObject); return t == null ? null : t + "." + field.FieldName; }
            var type = e as CodeTypeReferenceExpression;
            if (type != null) return type.Type.BaseType;
            return null;
        }

        public static void CollectReads(CodeExpression e, HashSet<string> reads)
        {
            if (e == null) return;
            string path = PathOf(e);
            if (path != null) { reads.Add(path); return; }
            var binary = e as CodeBinaryOperatorExpression;
            if (binary != null) { CollectReads(binary.Left, reads); CollectReads(binary.Right, reads); return; }
            var invoke = e as CodeMethodInvokeExpression;
            if (invoke != null)
            {
                CollectReads(invoke.Method.TargetObject, reads);
                foreach (CodeExpression p in invoke.Parameters) CollectReads(p, reads);
                return;
            }
            var property = e as CodePropertyReferenceExpression;
            if (property != null) { CollectReads(property.TargetObject, reads); return; }
            var field = e as CodeFieldReferenceExpression;
            if (field != null) CollectReads(field.TargetObject, reads);
        }

        public static bool Overlap(string a, string b)
        {
            return a == b || a.StartsWith(b + ".") || b.StartsWith(a + ".");
        }
    }

    /// <summary>Finds a type by full name in the loaded assemblies and those the workflow assembly references.</summary>
    internal static class RuleTypes
    {
        public static Type Find(string fullName, Assembly workflowAssembly)
        {
            Type type = Type.GetType(fullName);
            if (type != null) return type;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName);
                if (type != null) return type;
            }
            if (workflowAssembly == null) return null;
            foreach (AssemblyName reference in workflowAssembly.GetReferencedAssemblies())
            {
                try
                {
                    type = Assembly.Load(reference).GetType(fullName);
                    if (type != null) return type;
                }
                catch (IOException) { }
            }
            return null;
        }
    }

    /// <summary>Evaluates CodeDom expressions and statements with this = the root activity.</summary>
    internal sealed class RuleEvaluator
    {
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const BindingFlags StaticMembers = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly Activity root;

        public RuleEvaluator(Activity root) { this.root = root; }

        /// <summary>A type named by a CodeTypeReferenceExpression: the target of static members.</summary>
        private sealed class StaticType
        {
            public Type Type;
        }

        public bool Test(CodeExpression condition, string what)
        {
            object value = Evaluate(condition);
            if (!(value is bool)) throw new InvalidOperationException("The " + what + " did not give true or false.");
            return (bool)value;
        }

        /// <summary>Runs a statement; true when an assignment changed its member's value.</summary>
        public bool Execute(CodeStatement statement)
        {
            var assign = statement as CodeAssignStatement;
            if (assign != null) return Assign(assign.Left, Evaluate(assign.Right));
            // A CodeExpressionStatement that calls a method, which WF3 accepts as a rule action,
            // is rejected here because only assignments run.
            throw new NotSupportedException("The rule statement " + statement.GetType().Name + " is not supported.");
        }

        public object Evaluate(CodeExpression e)
        {
            if (e == null || e is CodeThisReferenceExpression) return root;
            var primitive = e as CodePrimitiveExpression;
            if (primitive != null) return primitive.Value;
            var property = e as CodePropertyReferenceExpression;
            if (property != null) return ReadMember(Evaluate(property.TargetObject), property.PropertyName);
            var field = e as CodeFieldReferenceExpression;
            if (field != null) return ReadMember(Evaluate(field.TargetObject), field.FieldName);
            var type = e as CodeTypeReferenceExpression;
            if (type != null) return new StaticType { Type = ResolveType(type.Type) };
            var binary = e as CodeBinaryOperatorExpression;
            if (binary != null) return Binary(binary);
            var invoke = e as CodeMethodInvokeExpression;
            if (invoke != null) return Invoke(invoke);
            // Casts, indexers, array indexers and object creation, which WF3 rule expressions
            // accept, reach this throw.
            throw new NotSupportedException("The rule expression " + e.GetType().Name + " is not supported.");
        }

        private Type ResolveType(CodeTypeReference reference)
        {
            Type type = RuleTypes.Find(reference.BaseType, root.GetType().Assembly);
            if (type == null) throw new InvalidOperationException("The type '" + reference.BaseType + "' named in a rule was not found.");
            return type;
        }

        // ---- members ----

        private object ReadMember(object target, string name)
        {
            var staticType = target as StaticType;
            if (staticType != null && staticType.Type.IsEnum) return Enum.Parse(staticType.Type, name);
            if (target == null) throw new NullReferenceException("A rule reads '" + name + "' of a null value.");
            Type type = staticType != null ? staticType.Type : target.GetType();
            object instance = staticType != null ? null : target;
            BindingFlags flags = staticType != null ? StaticMembers : InstanceMembers;
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, flags);
                if (property != null && property.GetIndexParameters().Length == 0) return property.GetValue(instance, null);
                FieldInfo field = t.GetField(name, flags);
                if (field != null) return field.GetValue(instance);
            }
            throw new MissingMemberException(type.FullName, name);
        }

        private bool Assign(CodeExpression left, object value)
        {
            object target;
            string name;
            var property = left as CodePropertyReferenceExpression;
            var field = left as CodeFieldReferenceExpression;
            if (property != null) { target = Evaluate(property.TargetObject); name = property.PropertyName; }
            else if (field != null) { target = Evaluate(field.TargetObject); name = field.FieldName; }
            else throw new NotSupportedException("A rule assigns to " + left.GetType().Name + "; only properties and fields can be assigned.");

            var staticType = target as StaticType;
            if (target == null) throw new NullReferenceException("A rule assigns '" + name + "' of a null value.");
            Type type = staticType != null ? staticType.Type : target.GetType();
            object instance = staticType != null ? null : target;
            BindingFlags flags = staticType != null ? StaticMembers : InstanceMembers;
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite)
                {
                    object newValue = ConvertTo(value, p.PropertyType, name);
                    object oldValue = p.CanRead ? p.GetValue(instance, null) : null;
                    p.SetValue(instance, newValue, null);
                    return !p.CanRead || !Equals(oldValue, newValue);
                }
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    object newValue = ConvertTo(value, f.FieldType, name);
                    object oldValue = f.GetValue(instance);
                    f.SetValue(instance, newValue);
                    return !Equals(oldValue, newValue);
                }
            }
            throw new MissingMemberException(type.FullName, name);
        }

        private object Invoke(CodeMethodInvokeExpression invoke)
        {
            object target = Evaluate(invoke.Method.TargetObject);
            string name = invoke.Method.MethodName;
            object[] args = invoke.Parameters.Cast<CodeExpression>().Select(Evaluate).ToArray();
            var staticType = target as StaticType;
            if (target == null) throw new NullReferenceException("A rule calls '" + name + "' on a null value.");
            Type type = staticType != null ? staticType.Type : target.GetType();
            object instance = staticType != null ? null : target;
            BindingFlags flags = staticType != null ? StaticMembers : InstanceMembers;
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    // A method matches only when each argument is already an instance of its
                    // parameter type, and the first match wins, with no widening or overload
                    // ranking as in WF3: a boxed int passed to a double parameter fails
                    // IsInstanceOfType, so the call ends in MissingMethodException.
                    if (method.Name == name && parameters.Length == args.Length && !method.IsGenericMethodDefinition
                        && parameters.Select((p, k) => args[k] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[k])).All(fits => fits))
                        return method.Invoke(instance, args);
                }
            throw new MissingMethodException("No method '" + name + "' of " + type.FullName + " takes " + args.Length + " such argument(s).");
        }

        // ---- conversions ----

        /// <summary>A rule assigns values of the member's own type; anything else is reported.</summary>
        private static object ConvertTo(object value, Type type, string member)
        {
            // The value must already be of the member's type, while WF3 applies implicit
            // conversions: assigning the int 3 to a double member works there but throws
            // InvalidCastException here, because a boxed int is not an instance of double.
            if (value == null ? type.IsValueType : !type.IsInstanceOfType(value))
                throw new InvalidCastException("A rule assigns a " + (value == null ? "null" : value.GetType().FullName) + " to '" + member + "' of type " + type.FullName + ".");
            return value;
        }

        private static bool IsNumber(object value)
        {
            if (value == null || value is Enum) return false;
            TypeCode code = Type.GetTypeCode(value.GetType());
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }

        // ---- operators ----

        private object Binary(CodeBinaryOperatorExpression binary)
        {
            switch (binary.Operator)
            {
                case CodeBinaryOperatorType.BooleanAnd:
                    return ToBool(Evaluate(binary.Left)) && ToBool(Evaluate(binary.Right));
                case CodeBinaryOperatorType.BooleanOr:
                    return ToBool(Evaluate(binary.Left)) || ToBool(Evaluate(binary.Right));
            }
            object l = Evaluate(binary.Left);
            object r = Evaluate(binary.Right);
            // Subtract, Multiply, Divide, Modulus, LessThan, GreaterThanOrEqual, IdentityEquality
            // and numeric Add, which WF3 rules evaluate, fall through to NotSupportedException
            // here: for 1 + 2 the Add case breaks out because neither side is a string.
            switch (binary.Operator)
            {
                case CodeBinaryOperatorType.ValueEquality: return AreEqual(l, r);
                case CodeBinaryOperatorType.IdentityInequality: return !AreSame(l, r);
                case CodeBinaryOperatorType.LessThanOrEqual: return Compare(l, r) <= 0;
                case CodeBinaryOperatorType.GreaterThan: return Compare(l, r) > 0;
                case CodeBinaryOperatorType.Add:
                    if (l is string || r is string) return string.Concat(l, r);
                    break;
            }
            throw new NotSupportedException("The rule operator " + binary.Operator + " is not supported.");
        }

        private static bool ToBool(object value)
        {
            if (!(value is bool)) throw new InvalidOperationException("A rule uses " + (value ?? "null") + " where true or false is needed.");
            return (bool)value;
        }

        private static bool AreEqual(object l, object r)
        {
            if (IsNumber(l) && IsNumber(r)) return Compare(l, r) == 0;
            if ((l is Enum && IsNumber(r)) || (IsNumber(l) && r is Enum)) return Convert.ToInt64(l) == Convert.ToInt64(r);
            return Equals(l, r);
        }

        /// <summary>Identity for reference objects; values and strings compare by value.</summary>
        private static bool AreSame(object l, object r)
        {
            if (l == null || r == null) return l == null && r == null;
            if (l is ValueType || l is string) return AreEqual(l, r);
            return ReferenceEquals(l, r);
        }

        private static int Compare(object l, object r)
        {
            if (IsNumber(l) && IsNumber(r))
            {
                if (l is decimal || r is decimal) return Convert.ToDecimal(l).CompareTo(Convert.ToDecimal(r));
                if (l is double || r is double || l is float || r is float) return Convert.ToDouble(l).CompareTo(Convert.ToDouble(r));
                return Convert.ToInt64(l).CompareTo(Convert.ToInt64(r));
            }
            var comparable = l as IComparable;
            if (comparable != null && r != null && l.GetType() == r.GetType()) return comparable.CompareTo(r);
            throw new InvalidOperationException("A rule compares " + Describe(l) + " with " + Describe(r) + ", which cannot be ordered.");
        }

        private static string Describe(object value)
        {
            return value == null ? "null" : value.GetType().Name + " '" + value + "'";
        }
    }
}
