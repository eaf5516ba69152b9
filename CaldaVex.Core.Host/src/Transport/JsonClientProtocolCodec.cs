using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.Host.Transport
{
    /// <summary>
    /// The codec of the client protocol: one JSON object per frame. A request is read by the type name in its
    /// <see cref="TypeMemberName"/> member and by the names of its constructor's parameters (in any letter case; other
    /// members set the public settable properties of their name); its
    /// interface- or abstract-typed members (device ids, push tokens, message parts, subscription updates,
    /// preference commands) name their type the same way. A response is written from its <see cref="DataMemberAttribute"/>
    /// names (the public properties of a type without a data contract) with its type name.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="true"/>
    public sealed class JsonClientProtocolCodec
    {
        /// <summary>
        /// The member of a JSON object that names the type of the value.
        /// </summary>
        public const string TypeMemberName = "$type";

        /// <summary>
        /// How deep values may nest, which keeps a hostile frame or a cyclic response from exhausting the stack.
        /// </summary>
        private const int MaximumDepth = 32;

        /// <summary>
        /// The types of each searched assembly by their simple name.
        /// </summary>
        private static readonly ConcurrentDictionary<Assembly, ILookup<string, Type>> TypesByAssembly =
            new ConcurrentDictionary<Assembly, ILookup<string, Type>>();

        /// <summary>
        /// The members written for each response type, by their wire name.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, KeyValuePair<string, Func<object, object>>[]> MembersByType =
            new ConcurrentDictionary<Type, KeyValuePair<string, Func<object, object>>[]>();

        /// <summary>
        /// Decodes one frame's text to the request it holds.
        /// </summary>
        /// <param name="text">The text of the frame.</param>
        /// <returns>The request.</returns>
        /// <exception cref="SerializationException">The text is no JSON object, or it does not describe a request.
        /// </exception>
        public IClientRequest DecodeRequest(string text)
        {
            return Decode<IClientRequest>(text);
        }

        /// <summary>
        /// Decodes a JSON object to a value of the given type, as a request is decoded.
        /// </summary>
        /// <param name="text">The JSON text.</param>
        /// <returns>The value.</returns>
        /// <exception cref="SerializationException">The text is no JSON object, or it does not describe a value of the
        /// type.</exception>
        public T Decode<T>(string text)
        {
            // Assertions
            AssertionHelper.NotNull(text, "text");

            try
            {
                int position = 0;
                XElement root = ParseValue(text, ref position, 0);
                SkipWhiteSpace(text, ref position);
                if (position != text.Length)
                {
                    throw new SerializationException("The frame goes on after its JSON value, at position " + position + ".");
                }
                if (KindOf(root) != "object")
                {
                    throw new SerializationException("The frame does not hold a JSON object.");
                }
                return (T)ReadValue(root, typeof(T));
            }
            catch (Exception e) when (e is FormatException || e is OverflowException ||
                                      e is ArgumentException || e is InvalidCastException ||
                                      e is TargetInvocationException)
            {
                // A constructor's own argument checks throw inside the invocation; their message says more.
                Exception cause = (e as TargetInvocationException)?.InnerException ?? e;
                throw new SerializationException("The frame does not describe a request: " + cause.Message, cause);
            }
        }

        /// <summary>
        /// Encodes a response as the text of one frame.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns>The JSON text.</returns>
        /// <exception cref="SerializationException">The response nests too deep or one of its members cannot be read.
        /// </exception>
        public string EncodeResponse(IPersistentResponse response)
        {
            return Encode(response);
        }

        /// <summary>
        /// Encodes a value as JSON, as a response is encoded.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The JSON text.</returns>
        /// <exception cref="SerializationException">The value nests too deep or one of its members cannot be read.
        /// </exception>
        public string Encode(object value)
        {
            // Assertions
            AssertionHelper.NotNull(value, "value");

            var builder = new StringBuilder();
            try
            {
                WriteValue(builder, value, 0);
            }
            catch (TargetInvocationException e)
            {
                throw new SerializationException(
                    "The response '" + value.GetType().Name + "' could not be read: " + e.InnerException?.Message,
                    e.InnerException);
            }
            return builder.ToString();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "[JSON Client Protocol Codec]";
        }

        #region Reading

        /// <summary>
        /// Parses one JSON value strictly (RFC 8259) into an element that tells its kind in a "type" attribute and its
        /// member name in an "item" attribute, as the framework's JSON reader does; that reader is lenient on Mono
        /// (it takes a cut-off object as a whole one), so it is not used.
        /// </summary>
        private static XElement ParseValue(string text, ref int position, int depth)
        {
            if (depth > MaximumDepth)
            {
                throw new SerializationException("The frame nests deeper than " + MaximumDepth + " levels.");
            }

            SkipWhiteSpace(text, ref position);
            char c = position < text.Length ? text[position] : '\0';
            var element = new XElement("item");
            if (c == '{' || c == '[')
            {
                char end = c == '{' ? '}' : ']';
                element.SetAttributeValue("type", c == '{' ? "object" : "array");
                position++;
                SkipWhiteSpace(text, ref position);
                if (position < text.Length && text[position] == end)
                {
                    position++;
                    return element;
                }
                while (true)
                {
                    string name = null;
                    if (c == '{')
                    {
                        SkipWhiteSpace(text, ref position);
                        name = ParseString(text, ref position);
                        SkipWhiteSpace(text, ref position);
                        Expect(text, ref position, ':');
                    }
                    XElement child = ParseValue(text, ref position, depth + 1);
                    child.SetAttributeValue("item", name);
                    element.Add(child);
                    SkipWhiteSpace(text, ref position);
                    if (position < text.Length && text[position] == ',')
                    {
                        position++;
                        continue;
                    }
                    Expect(text, ref position, end);
                    return element;
                }
            }
            if (c == '"')
            {
                element.SetAttributeValue("type", "string");
                element.Value = ParseString(text, ref position);
                return element;
            }
            foreach (string literal in new[] { "true", "false", "null" })
            {
                if (String.CompareOrdinal(text, position, literal, 0, literal.Length) == 0)
                {
                    position += literal.Length;
                    element.SetAttributeValue("type", literal == "null" ? "null" : "boolean");
                    element.Value = literal;
                    return element;
                }
            }
            int start = position;
            while (position < text.Length && "+-.0123456789eE".IndexOf(text[position]) >= 0)
            {
                position++;
            }
            string number = text.Substring(start, position - start);
            if (number.Length == 0 || !Double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out double _))
            {
                throw new SerializationException("The frame holds no JSON value at position " + start + ".");
            }
            element.SetAttributeValue("type", "number");
            element.Value = number;
            return element;
        }

        /// <summary>
        /// Parses a JSON string.
        /// </summary>
        private static string ParseString(string text, ref int position)
        {
            Expect(text, ref position, '"');
            var builder = new StringBuilder();
            while (position < text.Length)
            {
                char c = text[position++];
                if (c == '"')
                {
                    return builder.ToString();
                }
                if (c < ' ')
                {
                    break;
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                char escape = position < text.Length ? text[position++] : '\0';
                int index = "\"\\/bfnrt".IndexOf(escape);
                if (index >= 0)
                {
                    builder.Append("\"\\/\b\f\n\r\t"[index]);
                }
                else if (escape == 'u' && position + 4 <= text.Length &&
                         Int32.TryParse(text.Substring(position, 4), NumberStyles.AllowHexSpecifier,
                             CultureInfo.InvariantCulture, out int code))
                {
                    builder.Append((char)code);
                    position += 4;
                }
                else
                {
                    break;
                }
            }
            throw new SerializationException("The frame holds a broken JSON string before position " + position + ".");
        }

        /// <summary>
        /// Steps past the given character, or fails.
        /// </summary>
        private static void Expect(string text, ref int position, char expected)
        {
            if (position >= text.Length || text[position] != expected)
            {
                throw new SerializationException(String.Format(
                    "The frame lacks a '{0}' at position {1}.", expected, position));
            }
            position++;
        }

        /// <summary>
        /// Steps past JSON white space.
        /// </summary>
        private static void SkipWhiteSpace(string text, ref int position)
        {
            while (position < text.Length && " \t\r\n".IndexOf(text[position]) >= 0)
            {
                position++;
            }
        }

        /// <summary>
        /// Reads a parsed JSON value as a value of the given type.
        /// </summary>
        private static object ReadValue(XElement element, Type type)
        {
            string kind = KindOf(element);
            if (kind == "null")
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (kind == "array")
            {
                return ReadList(element, type);
            }
            if (kind == "object")
            {
                Type[] dictionaryArguments = DictionaryArgumentsOf(type);
                return dictionaryArguments != null
                    ? ReadDictionary(element, dictionaryArguments[0], dictionaryArguments[1])
                    : ReadObject(element, type);
            }
            return ReadScalar(element.Value, type);
        }

        /// <summary>
        /// Reads a JSON object as the type it names (or the declared type) through the public constructor whose
        /// parameters it names best; a parameter it does not name gets its type's default.
        /// </summary>
        private static object ReadObject(XElement element, Type declaredType)
        {
            Dictionary<string, XElement> members = element.Elements()
                .ToDictionary(NameOf, StringComparer.OrdinalIgnoreCase);

            Type type = members.TryGetValue(TypeMemberName, out XElement typeName)
                ? ResolveType(typeName.Value, declaredType)
                : declaredType;
            if (type.IsAbstract || type.IsInterface || type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                throw new SerializationException(String.Format(
                    "A JSON object cannot be read as '{0}'; an object of an interface or abstract type must name its type in a '{1}' member.", declaredType.Name, TypeMemberName));
            }

            ConstructorInfo constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Count(p => members.ContainsKey(p.Name)))
                .ThenBy(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                throw new SerializationException("The type '" + type.Name + "' has no public constructor.");
            }

            ParameterInfo[] parameters = constructor.GetParameters();
            object[] arguments = parameters
                .Select(p => members.TryGetValue(p.Name, out XElement value)
                    ? ReadValue(value, p.ParameterType)
                    : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null))
                .ToArray();
            object instance = constructor.Invoke(arguments);

            // The members no parameter takes set the public properties of their name (mutable packages)
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 &&
                            members.ContainsKey(p.Name) &&
                            !parameters.Any(parameter => String.Equals(parameter.Name, p.Name, StringComparison.OrdinalIgnoreCase))))
            {
                property.SetValue(instance, ReadValue(members[property.Name], property.PropertyType));
            }
            return instance;
        }

        /// <summary>
        /// Reads a JSON array as an array or as a list of the sequence's element type.
        /// </summary>
        private static object ReadList(XElement element, Type type)
        {
            Type itemType = type.IsArray
                ? type.GetElementType()
                : type.IsGenericType && type.GetGenericArguments().Length == 1 ? type.GetGenericArguments()[0] : null;
            if (itemType == null || !(type.IsArray || type.IsAssignableFrom(typeof(List<>).MakeGenericType(itemType))))
            {
                throw new SerializationException("A JSON array cannot be read as '" + type.Name + "'.");
            }

            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            foreach (XElement item in element.Elements())
            {
                list.Add(ReadValue(item, itemType));
            }
            if (!type.IsArray)
            {
                return list;
            }
            Array array = Array.CreateInstance(itemType, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        /// <summary>
        /// Reads a JSON object as a dictionary by its member names.
        /// </summary>
        private static object ReadDictionary(XElement element, Type keyType, Type valueType)
        {
            var dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(keyType, valueType));
            foreach (XElement item in element.Elements())
            {
                dictionary.Add(ReadScalar(NameOf(item), keyType), ReadValue(item, valueType));
            }
            return dictionary;
        }

        /// <summary>
        /// Reads a JSON string, number or boolean as the given type; enumeration values are read by name or number.
        /// </summary>
        private static object ReadScalar(string value, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Int64.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number)
                    ? Enum.ToObject(type, number)
                    : Enum.Parse(type, value, true);
            }
            if (type == typeof(Guid))
            {
                return Guid.Parse(value);
            }
            if (type == typeof(DateTimeOffset))
            {
                return DateTimeOffset.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Uri))
            {
                return new Uri(value, UriKind.RelativeOrAbsolute);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            throw new SerializationException("A JSON string, number or boolean cannot be read as '" + type.Name + "'.");
        }

        /// <summary>
        /// Finds the type of the given simple name that can stand for the declared type, in the protocol's assembly
        /// and in the declared type's own.
        /// </summary>
        private static Type ResolveType(string name, Type declaredType)
        {
            Type type = new[] { typeof(IClientRequest).Assembly, declaredType.Assembly }
                .Distinct()
                .SelectMany(assembly => TypesByAssembly.GetOrAdd(assembly, LoadTypes)[name])
                .FirstOrDefault(t => !t.IsAbstract && declaredType.IsAssignableFrom(t));
            if (type == null)
            {
                throw new SerializationException(String.Format(
                    "The type '{0}' is not known as a '{1}'.", name, declaredType.Name));
            }
            return type;
        }

        /// <summary>
        /// Lists the public types of an assembly by their simple name.
        /// </summary>
        private static ILookup<string, Type> LoadTypes(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.Where(t => t.IsPublic || t.IsNestedPublic).ToLookup(t => t.Name, StringComparer.Ordinal);
        }

        /// <summary>
        /// Gets the key and value types when the type can hold a dictionary, otherwise <see langword="null"/>.
        /// </summary>
        private static Type[] DictionaryArgumentsOf(Type type)
        {
            if (!type.IsGenericType || type.GetGenericArguments().Length != 2)
            {
                return null;
            }
            Type[] arguments = type.GetGenericArguments();
            return type.IsAssignableFrom(typeof(Dictionary<,>).MakeGenericType(arguments)) ? arguments : null;
        }

        /// <summary>
        /// The kind of JSON value an element stands for: object, array, string, number, boolean or null.
        /// </summary>
        private static string KindOf(XElement element)
        {
            return (string)element.Attribute("type");
        }

        /// <summary>
        /// The member name an element stands for.
        /// </summary>
        private static string NameOf(XElement element)
        {
            return (string)element.Attribute("item");
        }

        #endregion Reading

        #region Writing

        /// <summary>
        /// Writes a value as JSON: enumerations by name, times in ISO 8601, sequences as arrays, dictionaries and other
        /// objects as objects.
        /// </summary>
        private static void WriteValue(StringBuilder builder, object value, int depth)
        {
            if (depth > MaximumDepth)
            {
                throw new SerializationException("The response nests deeper than " + MaximumDepth + " levels.");
            }

            switch (value)
            {
                case null:
                    builder.Append("null");
                    return;
                case string text:
                    WriteString(builder, text);
                    return;
                case bool flag:
                    builder.Append(flag ? "true" : "false");
                    return;
                case Enum enumeration:
                    WriteString(builder, enumeration.ToString());
                    return;
                case DateTimeOffset time:
                    WriteString(builder, time.ToString("o", CultureInfo.InvariantCulture));
                    return;
                case DateTime time:
                    WriteString(builder, time.ToString("o", CultureInfo.InvariantCulture));
                    return;
                case TimeSpan span:
                    WriteString(builder, span.ToString("c", CultureInfo.InvariantCulture));
                    return;
                case Guid _:
                case Uri _:
                case char _:
                    WriteString(builder, value.ToString());
                    return;
                case IFormattable number when value.GetType().IsPrimitive || value is decimal:
                    builder.Append(number.ToString(null, CultureInfo.InvariantCulture));
                    return;
                case IDictionary dictionary:
                    WriteMembers(builder, dictionary.Keys.Cast<object>().Select(key =>
                        new KeyValuePair<string, object>(Convert.ToString(key, CultureInfo.InvariantCulture), dictionary[key])), depth);
                    return;
                case IEnumerable sequence:
                    builder.Append('[');
                    bool first = true;
                    foreach (object item in sequence)
                    {
                        builder.Append(first ? "" : ",");
                        first = false;
                        WriteValue(builder, item, depth + 1);
                    }
                    builder.Append(']');
                    return;
            }

            WriteMembers(builder, new[] { new KeyValuePair<string, object>(TypeMemberName, value.GetType().Name) }
                .Concat(MembersByType.GetOrAdd(value.GetType(), MembersOf)
                    .Select(member => new KeyValuePair<string, object>(member.Key, member.Value(value)))), depth);
        }

        /// <summary>
        /// Writes named values as a JSON object.
        /// </summary>
        private static void WriteMembers(StringBuilder builder, IEnumerable<KeyValuePair<string, object>> members, int depth)
        {
            builder.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, object> member in members)
            {
                builder.Append(first ? "" : ",");
                first = false;
                WriteString(builder, member.Key);
                builder.Append(':');
                WriteValue(builder, member.Value, depth + 1);
            }
            builder.Append('}');
        }

        /// <summary>
        /// The members a type is written with: the <see cref="DataMemberAttribute"/> properties and fields of the
        /// data contracts in its hierarchy, or the public readable properties of a type without a data contract.
        /// </summary>
        private static KeyValuePair<string, Func<object, object>>[] MembersOf(Type type)
        {
            const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                          BindingFlags.DeclaredOnly;

            if (!type.IsDefined(typeof(DataContractAttribute), false))
            {
                return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Where(p => p.CanRead && p.GetGetMethod() != null && p.GetIndexParameters().Length == 0)
                    .Select(p => new KeyValuePair<string, Func<object, object>>(p.Name, p.GetValue))
                    .ToArray();
            }

            var members = new List<KeyValuePair<string, Func<object, object>>>();
            for (Type current = type; current != null; current = current.BaseType)
            {
                IEnumerable<KeyValuePair<string, Func<object, object>>> declared = current.GetProperties(Declared)
                    .Select(p => new { Attribute = p.GetCustomAttribute<DataMemberAttribute>(), Name = p.Name, Get = (Func<object, object>)p.GetValue })
                    .Concat(current.GetFields(Declared)
                        .Select(f => new { Attribute = f.GetCustomAttribute<DataMemberAttribute>(), Name = f.Name, Get = (Func<object, object>)f.GetValue }))
                    .Where(m => m.Attribute != null)
                    .Select(m => new KeyValuePair<string, Func<object, object>>(m.Attribute.Name ?? m.Name, m.Get));
                members.InsertRange(0, declared);
            }
            return members.ToArray();
        }

        /// <summary>
        /// Writes a JSON string.
        /// </summary>
        private static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        if (c < ' ' || c == '\u2028' || c == '\u2029')
                        {
                            builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        #endregion Writing
    }
}
