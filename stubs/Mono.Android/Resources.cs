// Stand-in for the Android host (Mono.Android): resources - the app's Resource constants, the
// files under Droid/Resources and Droid/Assets, styled attributes, and the framework ids.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Util;

namespace Android
{
	/// <summary>Framework resources (android.R).</summary>
	public static class Resource
	{
		public static class Id
		{
			public const int Content = 16908290;
			public const int Empty = 16908292;
			public const int List = 16908298;
			public const int Tabcontent = 16908305;
			public const int Tabhost = 16908306;
			public const int Tabs = 16908307;
			public const int Text1 = 16908308;
			public const int Text2 = 16908309;
			public const int Home = 16908332;
			// Internal framework ids, reached through Resources.GetIdentifier.
			internal const int SearchSrcText = 16909056;
			internal const int ActionBarTitle = 16909057;
		}

		public static class Layout
		{
			public const int SimpleListItem1 = 17367043;
			public const int SimpleListItem2 = 17367044;
		}

		internal static readonly Dictionary<string, int> Ids = new Dictionary<string, int> {
			{ "content", Id.Content }, { "empty", Id.Empty }, { "list", Id.List },
			{ "tabcontent", Id.Tabcontent }, { "tabhost", Id.Tabhost }, { "tabs", Id.Tabs },
			{ "text1", Id.Text1 }, { "text2", Id.Text2 }, { "home", Id.Home },
			{ "search_src_text", Id.SearchSrcText }, { "action_bar_title", Id.ActionBarTitle },
		};
	}
}

namespace Android.Util
{
	using Android.Content.Res;

	public interface IAttributeSet
	{
		string GetAttributeValue(string namespaceUri, string name);
	}

	/// <summary>The attributes of one layout XML element.</summary>
	internal class XmlAttributeSet : IAttributeSet
	{
		internal const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
		private readonly List<XAttribute> attributes;

		public XmlAttributeSet(XElement element)
		{
			attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
		}

		public string GetAttributeValue(string namespaceUri, string name)
		{
			var attribute = attributes.FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri));
			return attribute?.Value;
		}

		/// <summary>An android: attribute, with @string references resolved.</summary>
		public string Android(string name)
		{
			return ResourceTable.ResolveText(GetAttributeValue(AndroidNamespace, name));
		}
	}
}

namespace Android.Content.Res
{
	/// <summary>
	/// The app's resource constants (the generated Resource classes, read by reflection) and the
	/// resource files copied to the output folder.
	/// </summary>
	internal static class ResourceTable
	{
		private static Dictionary<string, Dictionary<string, int>> byName;
		private static Dictionary<string, Dictionary<int, string>> byValue;
		private static Dictionary<string, string> strings;
		private static Dictionary<string, Dictionary<string, int>> enums;

		private static void Load()
		{
			byName = new Dictionary<string, Dictionary<string, int>>();
			byValue = new Dictionary<string, Dictionary<int, string>>();
			var resourceTypes = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a != typeof(ResourceTable).Assembly && !a.IsDynamic)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.Where(t => t.Name == "Resource" && t.DeclaringType == null && t.GetNestedType("Id") != null);
			foreach (var resource in resourceTypes)
			{
				foreach (var category in resource.GetNestedTypes())
				{
					if (!byName.ContainsKey(category.Name))
					{
						byName[category.Name] = new Dictionary<string, int>();
						byValue[category.Name] = new Dictionary<int, string>();
					}
					foreach (var field in category.GetFields(BindingFlags.Public | BindingFlags.Static))
					{
						if (field.FieldType != typeof(int))
							continue;
						var value = (int)field.GetValue(null);
						byName[category.Name][field.Name] = value;
						byValue[category.Name][value] = field.Name;
					}
				}
			}
		}

		public static int IdOf(string category, string name)
		{
			if (byName == null || !byName.ContainsKey(category) || !byName[category].ContainsKey(name))
				Load();
			Dictionary<string, int> names;
			int value;
			if (byName.TryGetValue(category, out names) && names.TryGetValue(name, out value))
				return value;
			throw new Resources.NotFoundException(string.Format("Resource.{0}.{1} is not defined", category, name));
		}

		public static string NameOf(string category, int value)
		{
			if (byValue == null || !byValue.ContainsKey(category) || !byValue[category].ContainsKey(value))
				Load();
			Dictionary<int, string> values;
			string name;
			return byValue.TryGetValue(category, out values) && values.TryGetValue(value, out name) ? name : null;
		}

		/// <summary>Reads "@+id/x", "@id/x" or "@android:id/x" to the id's value.</summary>
		public static int ResolveId(string reference)
		{
			if (reference.StartsWith("@android:id/"))
				return Android.Resource.Ids[reference.Substring("@android:id/".Length)];
			var slash = reference.IndexOf('/');
			return IdOf("Id", reference.Substring(slash + 1));
		}

		/// <summary>Resolves a "@string/x" reference; other text is returned as it is.</summary>
		public static string ResolveText(string value)
		{
			if (value == null || !value.StartsWith("@string/"))
				return value;
			return GetString(value.Substring("@string/".Length));
		}

		public static string GetString(string name)
		{
			if (strings == null)
			{
				var loaded = new Dictionary<string, string>();
				var path = Path.Combine(AndroidHost.ResourceDirectory, "Resources", "values", "strings.xml");
				if (File.Exists(path))
					foreach (var element in XDocument.Load(path).Root.Elements("string"))
						loaded[(string)element.Attribute("name")] = element.Value.Replace("\\'", "'").Replace("\\n", "\n");
				strings = loaded;
			}
			string value;
			if (!strings.TryGetValue(name, out value))
				throw new Resources.NotFoundException("String resource " + name + " not found");
			return value;
		}

		/// <summary>The value of an enum attribute declared in values/attrs.xml.</summary>
		public static int? EnumValue(string attribute, string name)
		{
			if (enums == null)
			{
				var loaded = new Dictionary<string, Dictionary<string, int>>();
				var path = Path.Combine(AndroidHost.ResourceDirectory, "Resources", "values", "attrs.xml");
				if (File.Exists(path))
					foreach (var attr in XDocument.Load(path).Descendants("attr"))
					{
						var values = attr.Elements("enum").Concat(attr.Elements("flag")).ToList();
						if (values.Count > 0)
							loaded[(string)attr.Attribute("name")] = values.ToDictionary(e => (string)e.Attribute("name"), e => (int)ParseInt((string)e.Attribute("value")));
					}
				enums = loaded;
			}
			Dictionary<string, int> names;
			int value;
			return enums.TryGetValue(attribute, out names) && names.TryGetValue(name, out value) ? value : (int?)null;
		}

		public static long ParseInt(string text)
		{
			return text.StartsWith("0x") ? long.Parse(text.Substring(2), NumberStyles.HexNumber) : long.Parse(text, CultureInfo.InvariantCulture);
		}

		public static string FilePath(string folder, int id, string category)
		{
			var name = NameOf(category, id);
			if (name == null)
				throw new Resources.NotFoundException(string.Format("Resource ID #0x{0:x} is not a {1}", id, category.ToLowerInvariant()));
			var path = Path.Combine(AndroidHost.ResourceDirectory, "Resources", folder, name + ".xml");
			if (!File.Exists(path))
				throw new Resources.NotFoundException("Resource file " + path + " not found");
			return path;
		}
	}

	public class Resources : Java.Lang.Object
	{
		public static readonly Resources System = new Resources();

		/// <summary>Finds a resource id by name: "android:id/x", or name + type + package.</summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			var colon = name.IndexOf(':');
			if (colon >= 0)
			{
				defPackage = name.Substring(0, colon);
				name = name.Substring(colon + 1);
			}
			var slash = name.IndexOf('/');
			if (slash >= 0)
			{
				defType = name.Substring(0, slash);
				name = name.Substring(slash + 1);
			}
			// For the android package, only the id names in Android.Resource.Ids resolve, and
			// every other type, such as string or drawable, gives 0, while Android finds framework
			// resources of all types.
			if (defPackage == "android")
			{
				int id;
				return defType == "id" && Android.Resource.Ids.TryGetValue(name, out id) ? id : 0;
			}
			try
			{
				return ResourceTable.IdOf(char.ToUpperInvariant(defType[0]) + defType.Substring(1), name);
			}
			catch (NotFoundException)
			{
				return 0;
			}
		}

		public class NotFoundException : Exception
		{
			public NotFoundException(string message) : base(message) { }
		}
	}

	/// <summary>The app's assets: the files in Droid/Assets of the output folder.</summary>
	public class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		/// <summary>
		/// A missing asset raises .NET's System.IO.FileNotFoundException here, rather than the
		/// Java.IO.FileNotFoundException that Mono.Android throws from AssetManager.Open.
		/// </summary>
		public Stream Open(string fileName)
		{
			return File.OpenRead(Path.Combine(AndroidHost.ResourceDirectory, "Assets", fileName));
		}
	}

	/// <summary>
	/// Styled attributes of a view: index i reads the XML attribute whose name is the app's
	/// Resource.Attribute constant equal to styleable[i], in any namespace.
	/// </summary>
	public class TypedArray : Java.Lang.Object
	{
		private readonly IAttributeSet set;
		private readonly int[] attrs;

		internal TypedArray(IAttributeSet set, int[] attrs)
		{
			this.set = set;
			this.attrs = attrs;
		}

		private string Name(int index)
		{
			return ResourceTable.NameOf("Attribute", attrs[index]);
		}

		private string Raw(int index)
		{
			var name = Name(index);
			return name == null || set == null ? null : set.GetAttributeValue(null, name);
		}

		public string GetString(int index)
		{
			return ResourceTable.ResolveText(Raw(index));
		}

		public bool GetBoolean(int index, bool defValue)
		{
			var value = Raw(index);
			return value == null ? defValue : bool.Parse(value);
		}

		public int GetInt(int index, int defValue)
		{
			var value = Raw(index);
			if (value == null)
				return defValue;
			var named = ResourceTable.EnumValue(Name(index), value);
			return named ?? (int)ResourceTable.ParseInt(value);
		}

		/// <summary>
		/// Does nothing in this stub; on Android it hands the array back to a shared pool, after
		/// which the array must not be read, and recycling it twice throws.
		/// </summary>
		public void Recycle() { }
	}
}
