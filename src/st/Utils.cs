/*
 * Static helpers. Shuffle lists and arrays in place. Set colour or alpha on renderers and their
 * children. Split paths into directory, name and extension, and build localised file names by
 * adding a locale suffix to the name. Load assets from Resources with error logging. Localised
 * textures, voice clips and movies are first looked for in the asset bundle from
 * AssetBundleHandler, then under the localised path in Resources or StreamingAssets, then under
 * the unlocalised path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace st
{
	public class Utils : MonoBehaviour
	{

		#region Array
		//---------------------------------------------------------------------

		// This shuffle uses the fisher yates type algorithm
		public static void Shuffle<T>(ref List<T> list)
		{
			// Each position i swaps with a random index in [i, Count), since the int Random.Range
			// excludes its maximum. For three items, i=0 picks 0 to 2, i=1 picks 1 or 2, and i=2
			// always picks itself. An empty list is left as it is.
			for (int i = 0; i < list.Count; i++)
			{
				T temp = list[i];
				int randomIndex = Random.Range(i, list.Count);
				list[i] = list[randomIndex];
				list[randomIndex] = temp;
			}
		}

		// This shuffle uses the fisher yates type algorithm
		public static void Shuffle<T>(ref T[] array)
		{
			// Same swap as the list version, over array.Length.
			for (int i = 0; i < array.Length; i++)
			{
				T temp = array[i];
				int randomIndex = Random.Range(i, array.Length);
				array[i] = array[randomIndex];
				array[randomIndex] = temp;
			}
		}
		//---------------------------------------------------------------------
		#endregion

		#region Color	
		//---------------------------------------------------------------------

		// changes the color of a gameObject and all its children
		public static void SetColorOnGameObject(GameObject go, Color col)
		{
			// A null object does nothing, which also ends the recursion safely.
			if (go == null)
			{
				return;
			}

			if (go.GetComponent<Renderer>() != null)
			{
				// Note : this duplicates the materials so only modifies the color on the chosen renderer
				foreach (Material mtrl in go.GetComponent<Renderer>().materials)
				{
					mtrl.color = col;
				}
			}

			// recurse through all the children
			for (int i = 0; i < go.transform.childCount; ++i)
			{
				// Depth first over every descendant, so the whole hierarchy gets the same colour.
				SetColorOnGameObject(go.transform.GetChild(i).gameObject, col);
			}
		}
		//---------------------------------------------------------------------

		// I dont really know why we have to ask this from each material
		// but assuming the alpha is in sync between the objects ...
		public static float GetAlpha(GameObject go)
		{
			// Reads only the first material. A return of 0 can mean fully transparent, or that
			// there was no renderer or no _Color property.
			Renderer renderer = go.GetComponent<Renderer>();
			if (renderer != null)
			{
				if (renderer.material.HasProperty("_Color") == true)
				{
					return (go.GetComponent<Renderer>().material.color.a);
				}
				else
				{
					Debug.LogWarning("Tried to get alpha from a material with o '_Color' property : " + go.name);
					return 0.0f;
				}
			}

			Debug.LogWarning("Tried to get alpha from gameObject with no Renderer component : " + go.name);
			return 0.0f;
		}

		//---------------------------------------------------------------------
		// changes the alpha of a gameObject and optionally its children
		public static void SetAlpha(GameObject go, float alpha, bool isRecursive=false)
		{
			// Unlike SetColorOnGameObject, only the first material is changed, and renderers
			// without _Color are skipped without a warning.
			Renderer renderer = go.GetComponent<Renderer>();
			if (renderer != null)
			{
				if (renderer.material.HasProperty("_Color") == true)
				{
					Color col = renderer.material.color;
					col.a = alpha;

					// Note : this duplicates the materials so only modifies the color on the chosen renderer
					go.GetComponent<Renderer>().material.color = col;
				}
			}

			// By default only go itself changes; children change only when isRecursive is true.
			if (isRecursive == true)
			{
				// recurse through all the children
				for (int i = 0; i < go.transform.childCount; ++i)
				{
					SetAlpha(go.transform.GetChild(i).gameObject, alpha, isRecursive);
				}
			}
		}
		#endregion

		//---------------------------------------------------------------------
		#region Filepath
		public static string LocaliseFilePath(string filePath, string languageSuffix)
		{
			// With "UI/Intro/logo.png" and suffix "fr", the sections are "UI/Intro", "logo" and
			// "png", giving "UI/Intro/logo_fr.png". A path with no directory gets no slash, and an
			// empty name logs an error and returns empty.
			if (filePath.Length <= 0)
			{
				return string.Empty;
			}

			string[] pathSections = SplitPathFilenameAndExtension(filePath);
			string localisedFilePath = string.Empty;
			if (pathSections[0].Length > 0)
			{
				localisedFilePath = pathSections[0] + "/";
			}

			if (pathSections[1].Length > 0)
			{
				localisedFilePath += pathSections[1] + "_" + languageSuffix;
			}
			else
			{
				Debug.LogError("Tried to localise filepath with no file name");
				return string.Empty;
			}

			if (pathSections[2].Length > 0)
			{
				localisedFilePath += "." + pathSections[2];
			}

			return localisedFilePath;
		}

		/// <summary>
		/// The directory is dropped: "a/b/logo.png" gives "logo.png" and "a/b/logo" gives "logo".
		/// </summary>
		public static string GetFileNameFromPath(string filePath)
		{
			if (filePath.Length <= 0)
			{
				return string.Empty;
			}

			string[] pathSections = SplitPathFilenameAndExtension(filePath);
			string fileName = pathSections[1];
			if (pathSections[2].Length > 0)
			{
				fileName += "." + pathSections[2];
			}

			return fileName;
		}

		public static string GetPathFromPathAndFileName(string filePath)
		{
			if (filePath.Length <= 0)
			{
				return string.Empty;
			}

			string[] pathSections = SplitPathFilenameAndExtension(filePath);
			return pathSections[0];
		}

		/// <summary>
		/// True only when something follows a dot in the last path section.
		/// </summary>
		public static bool FileHasExtension(string fileName)
		{
			if (fileName.Length <= 0)
			{
				return false;
			}

			string[] pathSections = SplitPathFilenameAndExtension(fileName);
			return pathSections[2].Length > 0;
		}

		public static string GetFileNameWithoutExtension(string filePath)
		{
			if (filePath.Length <= 0)
			{
				return string.Empty;
			}

			string[] pathSections = SplitPathFilenameAndExtension(filePath);
			return pathSections[1];
		}

		/// <summary>
		/// Returns a three element array of directory, name and extension, all empty for an empty
		/// path. The last '/' section is the file name; its text before the first dot is the name
		/// and the text between the first and second dot is the extension, so "clip.en.mp4" gives
		/// "clip" and "en".
		/// </summary>
		public static string[] SplitPathFilenameAndExtension(string path)
		{
			string[] pathSections = { string.Empty, string.Empty, string.Empty };
			if (path.Length <= 0)
			{
				return pathSections;
			}

			string[] sections = path.Split('/');
			string filename = string.Empty;
			if (sections.Length > 1)
			{
				filename = sections[sections.GetUpperBound(0)];
			}
			else
			{
				filename = sections[0];
			}

			string[] nameAndExtension = filename.Split('.');
			string extension = string.Empty;
			if (nameAndExtension.Length > 1)
			{
				extension = nameAndExtension[1];
			}

			// For "a/b/logo.png", 12 − 8 − 1 = 3, so the directory is "a/b". For "logo.png", 8 − 8
			// − 1 = −1 is clamped to 0, giving an empty directory.
			int pivot = Mathf.Clamp(path.Length - filename.Length - 1, 0, path.Length);
			pathSections[0] = path.Substring(0, pivot);
			pathSections[1] = nameAndExtension[0];
			pathSections[2] = extension;

			return pathSections;
		}

		#endregion

		//---------------------------------------------------------------------
		#region Prefab
		public static GameObject Instantiate(string path)
		{
			// Each overload loads through LoadPrefab, so a bad path logs there before
			// instantiating.
			return Object.Instantiate(LoadPrefab(path));
		}

		//---------------------------------------------------------------------
		public static GameObject Instantiate(string path, Vector3 position, Quaternion rotation)
		{
			return Object.Instantiate(LoadPrefab(path), position, rotation);
		}

		//---------------------------------------------------------------------
		public static GameObject Instantiate(string path, Vector3 position)
		{
			return Object.Instantiate(LoadPrefab(path), position, Quaternion.identity);
		}

		//---------------------------------------------------------------------
		public static GameObject LoadPrefab(string path)
		{

			// A missing prefab is logged but still returned as null, so callers must check.
			GameObject prefab = Resources.Load<GameObject>(path);
			if (prefab == null)
			{
				Debug.LogError("Failed to load Prefab : " + path);
			}

			return prefab;
		}
		#endregion

		//---------------------------------------------------------------------
		#region Sprite
		public static Sprite LoadSprite(string path)
		{

			Sprite sprite = Resources.Load<Sprite>(path);
			if (sprite == null)
			{
				Debug.LogError("Failed to load Sprite : " + path);
			}

			return sprite;
		}
		#endregion

		//---------------------------------------------------------------------
		#region Texture
		public static Texture2D LoadTexture(string path)
		{

			Texture2D texture = Resources.Load<Texture2D>(path);
			if (texture == null)
			{
				Debug.LogError("Failed to load Texture : " + path);
			}

			return texture;
		}

		public static Texture2D LoadLocalisedTexture(string path)
		{
			// Inputs with no file name are rejected before any lookup.
			if (path.Length <= 0 || GetFileNameWithoutExtension(path).Length <= 0)
			{
				Debug.LogError("Tried to load texture with empty file path or name");
				return null;
			}

			Texture2D texture = null;
			AssetBundle assetBundle = AssetBundleHandler.Instance.GetAssetBundle();
			if (assetBundle != null)
			{
				// An asset bundle miss falls back to Resources, which tries the localised path and
				// then the plain one.
				texture = GetTextureFromAssetBundle(path, assetBundle);

				if (texture == null)
				{
					Debug.LogWarning("Couldn't find file in asset bundle. Looking in resources");
					texture = GetTextureFromResources(path);
				}
			}
			else
			{
				texture = GetTextureFromResources(path);
			}


			if (texture == null)
			{
				Debug.LogError("Failed to load Texture : " + path);
			}

			return texture;
		}

		private static Texture2D GetTextureFromAssetBundle(string path, AssetBundle assetBundle)
		{
			// Bundle assets are found by bare file name. "UI/logo.png" with suffix "fr" looks up
			// "logo_fr.png".
			string localisedPath = LocaliseFilePath(path, LocalisationManager.Instance.GetCurrentLocaleAsString());
			string filename = GetFileNameFromPath(localisedPath);
			if (filename.Length > 0)
			{
				return assetBundle.LoadAsset<Texture2D>(filename);
			}

			Debug.LogWarning("Tried to load a texture with an empty filename from an asset bundle");
			return null;
		}

		private static Texture2D GetTextureFromResources(string path)
		{
			string localisedPath = LocaliseFilePath(path, LocalisationManager.Instance.GetCurrentLocaleAsString());
			// The localised path is tried first, and the unlocalised path is only tried when that
			// load returns null.
			Texture2D localisedTexture = Resources.Load<Texture2D>(localisedPath);
			if (localisedTexture == null)
			{
				Debug.Log("Couldn't find localised file. Loading file " + path + " from resources");
				localisedTexture = Resources.Load<Texture2D>(path);
			}

			return localisedTexture;
		}
		#endregion

		//---------------------------------------------------------------------
		#region Material
		public static Material LoadMaterial(string path)
		{

			Material material = Resources.Load<Material>(path);
			if (material == null)
			{
				Debug.LogError("Failed to load Material : " + path);
			}

			return material;
		}
		#endregion

		//---------------------------------------------------------------------
		#region Audio
		public static float PlaySound(string soundPath, AudioSource source, float volume=1.0f  )
		{
			// Returns the clip length in seconds, so callers can wait for the sound to finish, or
			// 0 when the clip failed to load.
			AudioClip clip = Resources.Load<AudioClip>(soundPath);
			
			return PlaySound(clip, soundPath, source, volume);
		}

		public static float PlaySound(AudioClip clip, string soundPath, AudioSource source, float volume=1.0f  )
		{
			if(clip == null)
			{
				Debug.LogError("Failed to load audio file : " + soundPath);
				return 0.0f;
			}

			// PlayOneShot plays over the source's own clip without replacing it.
			source.PlayOneShot(clip, volume);
			return clip.length;
		}

		public static float PlayVO(string soundPath, AudioSource source, float volume=1.0f)
		{
			// A voice clip is tried in the bundle under its localised name, then in Resources
			// under the localised and then the plain path.
			AudioClip clip = null;
			AssetBundle assetBundle = AssetBundleHandler.Instance.GetAssetBundle();
			if (assetBundle != null)
			{
				clip = GetSoundFromAssetBundle(soundPath, assetBundle);
			}

			if (clip == null)
			{
				clip = GetSoundFromResources(soundPath);
			}

			return PlaySound(clip, soundPath, source, volume);
		}

		private static AudioClip GetSoundFromAssetBundle(string path, AssetBundle assetBundle)
		{
			string localisedPath = LocaliseFilePath(path, LocalisationManager.Instance.GetCurrentLocaleAsString());
			string filename = GetFileNameFromPath(localisedPath);
			if (filename.Length > 0)
			{
				return assetBundle.LoadAsset<AudioClip>(filename);
			}

			Debug.LogWarning("Tried to load a sound with an empty filename from an asset bundle");
			return null;
		}

		private static AudioClip GetSoundFromResources(string path)
		{
			string localisedPath = LocaliseFilePath(path, LocalisationManager.Instance.GetCurrentLocaleAsString());
			AudioClip localisedSound = Resources.Load<AudioClip>(localisedPath);
			if (localisedSound == null)
			{
				Debug.Log("Couldn't find localised file. Loading file " + path + " from resources");
				localisedSound = Resources.Load<AudioClip>(path);
			}

			return localisedSound;
		}

		public static void PlayLoopingSound(string soundPath, AudioSource source, float volume=1.0f  )
		{
			// Unlike PlaySound, this replaces the source's clip and loop settings and restarts it,
			// logging instead of playing when the clip is missing.
			AudioClip clip = Resources.Load<AudioClip>(soundPath);
			if(clip == null)
			{
				Debug.LogError("Failed to load looping audio file : " + soundPath);
			}
			else
			{
				source.loop = true;
				source.clip = clip;
				source.volume = volume;
				source.Play ();
			}
		}
		#endregion

		#region Movies and Cutscenes
		public static void PlayMovie(string filePath, Color color, FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full)
		{
			// An empty path or file name logs an error and plays nothing.
			if (filePath.Length <= 0 || GetFileNameWithoutExtension(filePath).Length <= 0)
			{
				Debug.LogError("Tried to load movie with empty file path or name");
				return;
			}

			AssetBundle assetBundle = AssetBundleHandler.Instance.GetAssetBundle();
			string finalPath = string.Empty;
			if (assetBundle != null)
			{
				finalPath = GetMoviePathInAssetBundle(filePath, assetBundle);

				if(finalPath.Length <= 0)
				{
					Debug.LogWarning("Couldn't find file in asset bundle. Looking in resources");
					finalPath = GetMoviePathInResources(filePath);
				}
			}
			else
			{
				finalPath = GetMoviePathInResources(filePath);
			}

			Handheld.PlayFullScreenMovie(finalPath, color, controlMode);
		}

		private static string GetMoviePathInAssetBundle(string filePath, AssetBundle assetBundle)
		{
			// The movie is stored in the bundle as a TextAsset named after the localised file with
			// a ".bytes" extension, so "intro_fr.mp4" is looked up as "intro_fr.bytes".
			string localisedMovieFileName = GetLocalisedMovieFileName(filePath);
			string pathOnDevice = GetMoviePathOnDevice(localisedMovieFileName);
			string assetPath = GetFileNameWithoutExtension(localisedMovieFileName) + ".bytes";
			TextAsset movieData = assetBundle.LoadAsset<TextAsset>(assetPath);
			bool shouldOverride = AssetBundleHandler.Instance.ShouldOverrideLocalisedMoviesOnDevice(LocalisationManager.Instance.GetCurrentLocale());

			if (movieData == null)
			{
				return string.Empty;
			}

			// The bytes are written under persistentDataPath only when no copy exists there, or
			// when AssetBundleHandler asks for localised movies to be overridden.
			if (System.IO.File.Exists(pathOnDevice)==false || shouldOverride == true)
			{
				System.IO.File.WriteAllBytes(pathOnDevice, movieData.bytes);
			}

			return "file://" + pathOnDevice;
		}

		private static string GetMoviePathOnDevice(string fileName)
		{
			return Application.persistentDataPath + "/" + fileName;
		}

		private static string GetMoviePathInResources(string filePath)
		{
			// The localised file name is returned, without StreamingAssets in front, only if the
			// file exists there. Otherwise the original filePath is returned unchanged.
			string path = Application.streamingAssetsPath +"/" + GetLocalisedMovieFileName(filePath);

			if (System.IO.File.Exists(path) == true)
			{
				return GetLocalisedMovieFileName(filePath);
			}

			Debug.LogWarning("Couldn't find localised movie in resources. Trying to find an unlocalised version");
			return filePath;
		}

		private static string GetLocalisedMovieFileName(string filePath)
		{
			// With suffix "fr", "Movies/intro" becomes "Movies/intro_fr", then "intro_fr", then
			// "intro_fr.mp4", since names without an extension get ".mp4".
			string localisedPath = LocaliseFilePath(filePath, LocalisationManager.Instance.GetCurrentLocaleAsString());
			string fileName = GetFileNameFromPath(localisedPath);
			if(FileHasExtension(fileName)==false)
			{
				fileName += ".mp4";
			}

			return fileName;
		}
		#endregion
	}
}
