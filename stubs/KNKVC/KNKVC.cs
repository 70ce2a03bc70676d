// Stand-in for the KNKVC key-value-observing library, a Cocoa-style KVO port (plain, written for this project from its callers).
// Observers are held strongly until removed; notifications are sent only through will/didChangeValueForKey.
using System.Collections.Generic;
using System.Reflection;

namespace KNKVC
{
	public interface KNKVOObserver
	{
		void observeValueForKeyPathOfObject(string keyPath, object obj, Dictionary<string, object> change, object context);
	}

	public enum KNKeyValueObservingOptions
	{
		KNKeyValueObservingOptionNew
	}

	public static class KNKVOObservable
	{
		class Registration
		{
			public KNKVOObserver observer;
			public KNKeyValueObservingOptions options;
			public object context;
		}

		class Slot
		{
			public List<Registration> observers = new List<Registration>();
			public bool hasOld;
			public object oldValue;
		}

		// Observed objects are compared by reference (the engine's Object may overload ==).
		static readonly Dictionary<object, Dictionary<string, Slot>> registry =
			new Dictionary<object, Dictionary<string, Slot>>(ReferenceEqualityComparer.Instance);
		static readonly object gate = new object();

		static Slot Find(object observed, string key, bool create)
		{
			Dictionary<string, Slot> keys;
			if (!registry.TryGetValue(observed, out keys)) {
				if (!create) return null;
				registry[observed] = keys = new Dictionary<string, Slot>();
			}
			Slot slot;
			if (!keys.TryGetValue(key, out slot) && create) keys[key] = slot = new Slot();
			return slot;
		}

		public static void addObserverToKeyPathWithOptions(this object observed, KNKVOObserver observer, string keyPath, KNKeyValueObservingOptions options, object context)
		{
			if (observed == null || observer == null || keyPath == null) return;
			lock (gate) Find(observed, keyPath, true).observers.Add(new Registration { observer = observer, options = options, context = context });
		}

		public static void removeObserverFromKeyPath(this object observed, KNKVOObserver observer, string keyPath)
		{
			if (observed == null || keyPath == null) return;
			lock (gate) {
				Slot slot = Find(observed, keyPath, false);
				if (slot == null) return;
				slot.observers.RemoveAll(r => ReferenceEquals(r.observer, observer));
				if (slot.observers.Count > 0) return;
				Dictionary<string, Slot> keys = registry[observed];
				keys.Remove(keyPath);
				if (keys.Count == 0) registry.Remove(observed);
			}
		}

		public static void willChangeValueForKey(this object o, string key)
		{
			if (o == null || key == null) return;
			lock (gate) {
				Slot slot = Find(o, key, false);
				if (slot == null || slot.observers.Count == 0) return;
				slot.oldValue = ReadValue(o, key);
				slot.hasOld = true;
			}
		}

		public static void didChangeValueForKey(this object o, string key)
		{
			if (o == null || key == null) return;
			Registration[] targets;
			bool hasOld;
			object oldValue;
			lock (gate) {
				Slot slot = Find(o, key, false);
				if (slot == null) return;
				targets = slot.observers.ToArray();
				hasOld = slot.hasOld;
				oldValue = slot.oldValue;
				slot.hasOld = false;
				slot.oldValue = null;
			}
			if (targets.Length == 0) return;
			object newValue = ReadValue(o, key);
			foreach (Registration r in targets) {
				Dictionary<string, object> change = new Dictionary<string, object>();
				if (r.options == KNKeyValueObservingOptions.KNKeyValueObservingOptionNew) change["new"] = newValue;
				if (hasOld) change["old"] = oldValue;
				r.observer.observeValueForKeyPathOfObject(key, o, change, r.context);
			}
		}

		// Property or field named key, public or not, declared on the object's type or any base type.
		static object ReadValue(object o, string key)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (System.Type t = o.GetType(); t != null; t = t.BaseType) {
				try {
					PropertyInfo p = t.GetProperty(key, flags);
					if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) return p.GetValue(o, null);
					FieldInfo f = t.GetField(key, flags);
					if (f != null) return f.GetValue(o);
				}
				catch (TargetInvocationException) { return null; }
				catch (AmbiguousMatchException) { }
			}
			return null;
		}
	}
}
