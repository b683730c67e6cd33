/*
 * Fills Text components listed in the inspector with localized strings looked up by ID, once at
 * Start and again each time OnLanguageChanged is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TranslationPair
{
    public string stringID;
    public Text textScript;
}
public class TranslateUIText : STType 
{
    public List<TranslationPair> _translationPairs = null;
	
	public TranslateUIText()
	{
		
	}

    void Start()
    {
        SetStrings();
    }

    private void SetStrings()
    {
        if (_translationPairs == null)
        {
            return;
        }

        foreach (TranslationPair pair in _translationPairs)
        {
            // Null entries are skipped, but each entry that is present needs its Text set or the
            // assignment throws.
            if (pair == null)
            {
                continue;
            }

            pair.textScript.text = Strings.Instance.GetString(pair.stringID);
        }
    }

    public override void OnLanguageChanged()
    {
        SetStrings();
    }
}
