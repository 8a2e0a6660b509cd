// Stand-in for the UnityJson (SimpleJSON-style) JSON library the LINE SDK bridge hands results in: JSONNode/JSONArray/JSONClass over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityJson
{
	public class JSONNode : IEnumerable
	{
		protected JsonNode mNode;

		protected JSONNode(JsonNode node)
		{
			mNode = node;
		}

		public JsonNode Node { get { return mNode; } }

		public static JSONNode Wrap(JsonNode node)
		{
			if (node == null)
				return null;
			if (node is JsonObject)
				return new JSONClass((JsonObject)node);
			if (node is JsonArray)
				return new JSONArray((JsonArray)node);
			return new JSONData(node);
		}

		public static JSONNode Parse(string json)
		{
			return Wrap(JsonNode.Parse(json));
		}

		protected static JsonNode Detach(JSONNode value)
		{
			if (value == null)
				return null;
			return value.mNode.Parent == null ? value.mNode : value.mNode.DeepClone();
		}

		/// <summary>
		/// A missing key gives null here, so indexing further on the result throws; SimpleJSON
		/// instead returns a placeholder that compares equal to null and can be chained or assigned
		/// through.
		/// </summary>
		public virtual JSONNode this[string key]
		{
			get
			{
				JsonObject obj = mNode as JsonObject;
				JsonNode child;
				if (obj == null || !obj.TryGetPropertyValue(key, out child))
					return null;
				return Wrap(child);
			}
			set
			{
				JsonObject obj = mNode as JsonObject;
				if (obj == null)
					throw new InvalidOperationException("JSONNode is not an object");
				obj[key] = Detach(value);
			}
		}

		public virtual JSONNode this[int index]
		{
			get
			{
				JsonArray arr = mNode as JsonArray;
				if (arr == null || index < 0 || index >= arr.Count)
					return null;
				return Wrap(arr[index]);
			}
			set
			{
				JsonArray arr = mNode as JsonArray;
				if (arr == null)
					throw new InvalidOperationException("JSONNode is not an array");
				if (index < 0 || index >= arr.Count)
					arr.Add(Detach(value));
				else
					arr[index] = Detach(value);
			}
		}

		public virtual int Count
		{
			get
			{
				if (mNode is JsonArray)
					return ((JsonArray)mNode).Count;
				if (mNode is JsonObject)
					return ((JsonObject)mNode).Count;
				return 0;
			}
		}

		/// <summary>
		/// An object or array gives its JSON text here, whereas SimpleJSON gives an empty string
		/// for any node that is not a plain value.
		/// </summary>
		public virtual string Value
		{
			get
			{
				JsonValue val = mNode as JsonValue;
				if (val == null)
					return mNode.ToJsonString();
				string s;
				if (val.TryGetValue<string>(out s))
					return s;
				return val.ToJsonString();
			}
		}

		public int AsInt
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
		}

		public float AsFloat
		{
			get
			{
				float f;
				return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
			}
		}

		public bool AsBool
		{
			get
			{
				bool b;
				if (bool.TryParse(Value, out b))
					return b;
				return AsInt != 0;
			}
		}

		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		public virtual IEnumerator GetEnumerator()
		{
			yield break;
		}

		public override string ToString()
		{
			return mNode.ToJsonString();
		}

		public static implicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}

		public static implicit operator JSONNode(string s)
		{
			return s == null ? null : new JSONData(JsonValue.Create(s));
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(b, null))
				return ReferenceEquals(a, null);
			return !ReferenceEquals(a, null) && a.Equals(b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			JSONNode other = obj as JSONNode;
			if (other != null)
				return ReferenceEquals(mNode, other.mNode);
			return false;
		}

		public override int GetHashCode()
		{
			return mNode.GetHashCode();
		}
	}

	public class JSONArray : JSONNode
	{
		public JSONArray() : base(new JsonArray()) { }
		public JSONArray(JsonArray node) : base(node) { }

		public void Add(JSONNode item)
		{
			((JsonArray)mNode).Add(Detach(item));
		}

		public override IEnumerator GetEnumerator()
		{
			foreach (JsonNode child in (JsonArray)mNode)
				yield return Wrap(child);
		}
	}

	public class JSONClass : JSONNode
	{
		public JSONClass() : base(new JsonObject()) { }
		public JSONClass(JsonObject node) : base(node) { }

		public void Add(string key, JSONNode item)
		{
			this[key] = item;
		}

		public override IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JsonNode> pair in (JsonObject)mNode)
				yield return new KeyValuePair<string, JSONNode>(pair.Key, Wrap(pair.Value));
		}
	}

	public class JSONData : JSONNode
	{
		public JSONData(JsonNode node) : base(node) { }
		public JSONData(string value) : base(JsonValue.Create(value)) { }
	}
}
