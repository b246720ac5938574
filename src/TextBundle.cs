/*
 * Stores key-to-text pairs as a ScriptableObject asset, and a new bundle starts with one default
 * entry. Lookups return the first entry with a matching key, or "Undefined" if none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class TextReference
{
public string key = "DefaultKey";

public string text = "Deafult Text Goes Here.";
}
public class TextBundle : ScriptableObject
{
[HideInInspector]
public List<TextReference> collection;

public TextBundle()
{
collection = new List<TextReference>();
collection.Add(new TextReference());
}

public string GetText(string key)
{
TextReference reference = GetReference(key);
return (reference != null) ? reference.text : "Undefined";
}

protected TextReference GetReference(string key)
{
return (from t in collection
where t.key == key
select t).FirstOrDefault();
}
}
