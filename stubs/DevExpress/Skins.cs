// Stand-in for DevExpress (Skins part): keeps the registered skin names; draws nothing itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace DevExpress.Skins
{
	public class SkinContainer
	{
		public SkinContainer(string skinName) { SkinName = skinName; }
		public string SkinName { get; }
		public override string ToString() => SkinName;
	}

	public class SkinContainerCollection : IEnumerable<SkinContainer>
	{
		readonly List<SkinContainer> list = new List<SkinContainer>();
		public int Count => list.Count;
		public SkinContainer this[int index] => list[index];
		public SkinContainer this[string name] => list.Find(s => string.Equals(s.SkinName, name, StringComparison.OrdinalIgnoreCase));
		internal void Add(string name) { if (this[name] == null) list.Add(new SkinContainer(name)); }
		public IEnumerator<SkinContainer> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
	}

	public class SkinManager
	{
		static readonly string[] builtIn = { "DevExpress Style", "DevExpress Dark Style", "Office 2013", "Black", "Blue", "Seven Classic", "VS2010" };
		static readonly SkinManager defaultManager = new SkinManager();
		readonly List<Assembly> assemblies = new List<Assembly>();
		SkinManager() { foreach (string s in builtIn) Skins.Add(s); }
		public static SkinManager Default => defaultManager;
		public static bool AllowFormSkins { get; private set; }
		public static void EnableFormSkins() { AllowFormSkins = true; }
		public static void DisableFormSkins() { AllowFormSkins = false; }
		public SkinContainerCollection Skins { get; } = new SkinContainerCollection();
		// A skin assembly names its skins by embedded resources "<anything>.SkinData.<SkinName>..." or by classes named "*Skin".
		public void RegisterAssembly(Assembly assembly)
		{
			// Only skin names are gathered here and no skin data is loaded, unlike the real skin
			// manager, which reads the skins themselves from the registered assembly.
			if (assembly == null || assemblies.Contains(assembly)) return;
			assemblies.Add(assembly);
			foreach (string res in assembly.GetManifestResourceNames())
			{
				int i = res.IndexOf(".SkinData.", StringComparison.Ordinal);
				if (i < 0) continue;
				string rest = res.Substring(i + 10);
				int dot = rest.IndexOf('.');
				Skins.Add(dot > 0 ? rest.Substring(0, dot) : rest);
			}
			Type[] types;
			try { types = assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types; }
			foreach (Type t in types)
				if (t != null && t.IsClass && t.Name.EndsWith("Skin", StringComparison.Ordinal)) Skins.Add(t.Name);
		}
		public void RegisterSkin(string skinName) { if (!string.IsNullOrEmpty(skinName)) Skins.Add(skinName); }
	}
}

namespace DevExpress.UserSkins
{
	public static class BonusSkins
	{
		/// <summary>
		/// Adds just two skin names in this stub, whereas the real bonus-skins library registers
		/// its whole set of skins together with their data.
		/// </summary>
		public static void Register() { DevExpress.Skins.SkinManager.Default.RegisterSkin("Caramel"); DevExpress.Skins.SkinManager.Default.RegisterSkin("Money Twins"); }
	}
}
