// Stand-in for the Colyseus client SDK: the schema types that room states are made of.
using System;
using System.Collections.Generic;

namespace Colyseus.Schema
{
	public class Schema
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class Type : Attribute
	{
		/// <summary>
		/// Index and type are ignored, as this stub encodes nothing, unlike Colyseus, which
		/// serializes fields by them.
		/// </summary>
		public Type(int index, string type, System.Type childType = null)
		{
		}
	}

	public class MapSchema<T>
	{
		Dictionary<string, T> items = new Dictionary<string, T>();

		public event Action<T, string> OnAdd, OnRemove;

		public T this[string key]
		{
			get => items.GetValueOrDefault(key);
			set
			{
				var isNew = !items.ContainsKey(key);
				items[key] = value;
				if (isNew)
					OnAdd?.Invoke(value, key);
			}
		}

		public ICollection<string> Keys => items.Keys;
		public int Count => items.Count;

		public void Add(string key, T value) => this[key] = value;

		public void Remove(string key)
		{
			if (items.Remove(key, out var value))
				OnRemove?.Invoke(value, key);
		}
	}

	public class ArraySchema<T>
	{
		List<T> items = new List<T>();

		public T this[int index] => items[index];

		public void Add(T value) => items.Add(value);
	}
}
