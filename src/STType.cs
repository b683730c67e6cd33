/*
 * Base component with empty virtual hooks for language and localized-asset changes.
 */
using UnityEngine;

public class STType : MonoBehaviour
{
	public virtual void OnLanguageChanged()
	{}

	public virtual void OnLocaliasedAssetsUpdated()
	{}
}
