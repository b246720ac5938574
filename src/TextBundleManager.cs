/*
 * Holds the runtime key-to-text table. Bundles are copied in entry by entry, overwriting texts for
 * keys already present, and can be unloaded by key. On Start, a set default bundle replaces the
 * table and each listed Text gets the text stored under its name. Missing keys yield "Undefined",
 * and each token key is replaced by its value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class TextBundleManager : MonoBehaviour
{
public TextBundle defaultBundle;

public Text[] textInstances;

public List<TextReference> collection = new List<TextReference>();

private void Start()
{
Reset();
}

public void RefreshTextInstances()
{
if (textInstances != null)
{
foreach (Text target in textInstances)
{
SetText(target);
}
}
}

public string GetText(string key, Dictionary<string, string> tokens = null)
{
TextReference textReference = (from t in collection
where t.key == key
select t).FirstOrDefault();
string text = (textReference != null) ? textReference.text : "Undefined";
if (tokens != null)
{
text = ReplaceTokens(text, tokens);
}
return text;
}

public void SetText(string key, Text target, Dictionary<string, string> tokens = null)
{
target.text = GetText(key, tokens);
}

public void SetText(Text target)
{
// Uses the component's GameObject name as the key, with no tokens.
SetText(target.name, target);
}

public string ReplaceTokens(string defaultText, Dictionary<string, string> tokenValuePairs)
{
StringBuilder stringBuilder = new StringBuilder(defaultText);
foreach (KeyValuePair<string, string> tokenValuePair in tokenValuePairs)
{
stringBuilder.Replace(tokenValuePair.Key, tokenValuePair.Value);
}
return stringBuilder.ToString();
}

public void Load(TextBundle bundle, bool clear = true)
{
// With clear false, the bundle is layered over current entries, its texts winning for shared keys.
if (clear)
{
Clear();
}
foreach (TextReference reference in bundle.collection)
{
SetText(reference.key, reference.text);
}
}

public void Unload(TextBundle bundle)
{
foreach (TextReference item in bundle.collection)
{
// Load copies the bundle's entries, so they are found again by key.
collection.Remove(GetReference(item.key));
}
}

public void Clear()
{
collection.Clear();
}

public void Reset()
{
if (defaultBundle != null)
{
Load(defaultBundle);
RefreshTextInstances();
}
}

public void SetText(string key, string text)
{
TextReference textReference = GetReference(key);
if (textReference == null)
{
textReference = new TextReference();
collection.Add(textReference);
}
// Setting the key matters only for a new entry; an existing one already holds it.
textReference.key = key;
textReference.text = text;
}

protected TextReference GetReference(string key)
{
return (from t in collection
where t.key == key
select t).FirstOrDefault();
}
}
