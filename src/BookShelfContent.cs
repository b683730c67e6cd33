/*
 * Builds the bookshelf's list of products by merging an items XML (which products to show, with
 * their panel type and strap) with a products XML (store links, URL schemes and analytics IDs). A
 * copy cached under persistentDataPath is preferred, and the bundled Resources copy is the
 * fallback. Start finds the asset loader, picks the screen scale used to suffix image names, sets
 * up the button, then starts a coroutine that polls for updates. The PlayerPrefs key
 * "UserLookedAtLatestBookshelf" links the methods: polling sets it to 0, buttonClicked rebuilds
 * when it is 0, and fillProductsArray sets it back to 1.
 */
using System.Collections;
using UnityEngine;
using System.IO;

[System.Serializable()]
public partial class BookShelfContent : MonoBehaviour
{
	/// <summary>
	/// Null until the first successful fill, then replaced as a whole on each fill rather than
	/// appended to.
	/// </summary>
	public Product[ ] products;
	private XMLParser parser = new XMLParser();
	private int screenScale = 1;
	/// <summary>
	/// Gates all diagnostic output in fillProductsArray; the print in findProductDetailsNode
	/// ignores it.
	/// </summary>
	private bool debugXMLs;
	private bool userLookedAtUpdatedBookShelf;
	private AndroidPlatforms androidPlatform;
	private BookShelfAssetsLoader assetLoaderScript;
	private GameObject priveTecButton;
	public virtual System.Collections.IEnumerator Start( )
	{
		// The loader supplies the Android platform and the update signal polled below; without it
		// the bookshelf removes itself.
		assetLoaderScript = (BookShelfAssetsLoader)GameObject.Find( "BookShelfAssetLoader" ).GetComponent( typeof(BookShelfAssetsLoader) );
		if( assetLoaderScript == null ) {
			Debug.LogError( "BookShelfAssetLoader not instantiated, destroying Bookshelf!!!" );
			Object.Destroy( gameObject );
			yield break;
		}
		androidPlatform = assetLoaderScript.GetAndroidPlatform( );
		/////RENDERING STUFF
		screenScale = 1;
		// The comparisons are strict: height 400 stays at 1, 720 gives 2 and 1080 gives 3.
		if( Screen.height>400 ) {
			screenScale = 2;
		}
		if( Screen.height>1000 ) {
			screenScale = 3;
		}
		// The button is looked up only after this short delay.
		yield return new UnityEngine.WaitForSeconds( 0.1f );
		priveTecButton = GameObject.Find( "PriveTecButton" );
		if( priveTecButton != null )
		{
			priveTecButton.SendMessage( "SetText", TextLocalization.GetString( "MoreFrom" ) );
			priveTecButton.SendMessage( "activateButton" );
			// The default of 1 means a device with no stored key does not bounce; 0 means an
			// update was signalled and not yet viewed.
			if( PlayerPrefs.GetInt( "UserLookedAtLatestBookshelf", 1 ) == 0 ) {
				priveTecButton.SendMessage( "bounce" );
			}
		}
		// Runs for as long as this component lives, checking every half second.
		StartCoroutine( checkForUpdatesFromAssetLoader( ) );
	}
	public virtual System.Collections.IEnumerator checkForUpdatesFromAssetLoader( )
	{
		for( ;; )
		{
			// Each detected update is acknowledged on the loader, bounces the button and sets the
			// key to 0, so the next buttonClicked rebuilds the list.
			if( assetLoaderScript.isBookShelfUpdated() ) {
				assetLoaderScript.bookShelfUpdateRecieved( );
				if( priveTecButton != null ) {
					priveTecButton.SendMessage( "bounce" );
				}
				PlayerPrefs.SetInt( "UserLookedAtLatestBookshelf", 0 );
			}
			yield return new UnityEngine.WaitForSeconds( 0.5f );
		}
	}
	public virtual void buttonClicked( )
	{
		// Here a missing key counts as 0, forcing a fill; otherwise the existing array is reused
		// unless it is null or empty.
		if( PlayerPrefs.GetInt( "UserLookedAtLatestBookshelf", 0 ) == 0 ) {
			fillProductsArray( );
		}
		else if( products == null ) {
			fillProductsArray( );
		}
		else if( products.Length == 0 ) {
			fillProductsArray( );
		}
	}
	public virtual void fillProductsArray( )
	{
		///////parsing items and combining with product XML;
		PlayerPrefs.SetInt( "UserLookedAtLatestBookshelf", 1 );
		// Selects which child of StoreURL, URLScheme and Swrve Production is read for every
		// product.
		string platformString = null;
		XMLNode itemsList = null;
		XMLNode productsList = null;
		if( androidPlatform==AndroidPlatforms.Amazon ) {
			platformString = "Android.Amazon";
		}
		else {
			platformString = "Android.GooglePlay";
		}
		StreamReader sr = null;
		FileInfo fi = null;
		string tempXML = null;
		string line = null;
		string xmlName = null;
		TextAsset xmlAsset = null;
		fi=null;
		// A file in the bscache folder takes precedence over the bundled Resources copy of the
		// same XML.
		fi=new FileInfo( Application.persistentDataPath+"/bscache/XMLs/items.xml" );
		if( fi != null && fi.Exists ) {
			//RETURN UPDATED XML FROM CACHE (FILE)
			sr=fi.OpenText( );
			tempXML=string.Empty;
			// Lines are rejoined with "\n", so the parser always sees LF line endings.
			line=sr.ReadLine( );
			while( line != null ) {
				tempXML=tempXML + line + "\n";
				line=sr.ReadLine( );
			}
			itemsList=parser.Parse( tempXML );
			sr.Close( );
		}
		else {
			//RETURN XML FROM STREAM AS BASELINE
			xmlName = "items_Android";
			xmlAsset = ((TextAsset)Resources.Load( "BookShelf/XMLs/" + xmlName, typeof(TextAsset) ));
			itemsList=parser.Parse( xmlAsset.text );
		}
		/////PRODUCT XML
		sr=null;
		fi=null;
		fi=new FileInfo( Application.persistentDataPath+"/bscache/XMLs/products.xml" );
		if( fi != null && fi.Exists ) {
			//RETURN UPDATED XML FROM CACHE (FILE)
			sr=fi.OpenText( );
			tempXML=string.Empty;
			line=sr.ReadLine( );
			while( line != null ) {
				tempXML=tempXML + line + "\n";
				line=sr.ReadLine( );
			}
			productsList=parser.Parse( tempXML );
			sr.Close( );
		}
		else {
			//RETURN XML FROM STREAM AS BASELINE
			xmlName="products_Android";
			xmlAsset=((TextAsset)Resources.Load( "BookShelf/XMLs/" + xmlName, typeof(TextAsset) ));
			productsList=parser.Parse( xmlAsset.text );
		}
		/////end of PRODUCT XML
		UnityScript.Lang.Array tempProds = new UnityScript.Lang.Array();
		Product newProd = null;
		bool works = true;
		// Only the items root is checked; the products XML is assumed to contain Products/Product.
		if( itemsList["Shelf"] == null ) print( "Invalid itemsList XML" );
		else if( ((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] == null ) print( "Invalid itemsList XML" );
		else {
			// Each XMLNode key maps to an array of child nodes, [0] takes the first one, and "@"
			// keys are attributes, so this counts the Item elements under the first Shelf.
			int nodes = (((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array).length;
			int pN = (((productsList["Products"] as UnityScript.Lang.Array)[0] as Hashtable)["Product"] as UnityScript.Lang.Array).length;
			// Copied into a plain array so that findProductDetailsNode can search it by @Name for
			// each item.
			XMLNode[] productNodes = new XMLNode[pN];
			if( debugXMLs ) print( "--------Listing nodes!!!!!!!!!!!!!-------------" );
			for( int t = 0; t < pN; t++ ) {
				productNodes[t] = (((productsList["Products"] as UnityScript.Lang.Array)[0] as Hashtable)["Product"] as UnityScript.Lang.Array)[t] as XMLNode;
				if( debugXMLs ) print( t + ". " + (productNodes[t] as Hashtable)["@Name"] );
			}
			if( debugXMLs ) print( "--------Listing nodes end!!!!!!!!!-------------" );
			// For each item the product node, the live store link, the cover image and the extra
			// fields are checked in turn; a null newProd or a false works drops the item.
			for( int i = 0; i < nodes; i++ ) {
				works=true;
				newProd=null;
				/////IMAGES
				string pName = ((((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[i] as Hashtable)["@Product"] as string;
				XMLNode pNode = findProductDetailsNode( pName, productNodes );
				if( debugXMLs ) Debug.LogWarning( pName );
				if( pNode != null ) {
					// The item is built only if its product node has a child for this platform
					// whose @IsLive is exactly "True" (case-sensitive).
					if( ((pNode["StoreURL"] as UnityScript.Lang.Array)[0] as Hashtable)[platformString] != null ) {
						if( (((((pNode["StoreURL"] as UnityScript.Lang.Array)[0] as Hashtable)[platformString] as UnityScript.Lang.Array)[0] as Hashtable)["@IsLive"] as string) == "True" ) {
							newProd=new Product( );
							
							newProd.url=((((pNode["StoreURL"] as UnityScript.Lang.Array)[0] as Hashtable)[platformString] as UnityScript.Lang.Array)[0] as Hashtable)["@URL"] as string;
							// An empty URL keeps the product object but marks it as not working,
							// so it is never pushed.
							if(newProd.url==string.Empty) {
								works=false;
								if( debugXMLs ) Debug.LogError( pName + " doesn't have a good URL link!" );
							}
							else if( platformString=="iOS") {
								newProd.appleID=convertIOSLinkToAppleID(newProd.url);
							}
						}
						else {
							if( debugXMLs ) Debug.LogError( pName + " is not set to 'Live'!" );
						}
					}
					else {
						if( debugXMLs ) Debug.LogError( pName + " doesn't have a " + platformString + " link!" );
					}
				}
				else {
					if( debugXMLs ) Debug.LogError( pName + " doesn't have a product node!" );
				}
				if( newProd != null ) {
					newProd.name=pName;
					// The panel type picks the cover image name after lowercasing, localising and
					// suffixing.
					newProd.panelType=((((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[i] as Hashtable)["@Type"] as string;
					string newStrapImageName = null;	
					if( ((((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[i] as Hashtable)["@Strap"] != null ) {
						newStrapImageName=((((itemsList["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[i] as Hashtable)["@Strap"] as string;
						// The strap name is localised and then screen-suffixed; without a @Strap
						// attribute it is empty.
						newStrapImageName=TextLocalization.GetLocalisedName(newStrapImageName);
						newStrapImageName=getScreenSizedName(newStrapImageName);
					}
					else {
						newStrapImageName=string.Empty;
					}
					newProd.strapImageName=newStrapImageName;
					// With type "Large" and screen scale 2, the name is GetLocalisedName("large")
					// plus "@2x"; bscache/<pName>/<name>.jpg is tried first, then Resources
					// BookShelf/Products/<pName>/<name>.
					string imgName = newProd.panelType.ToLower();
					imgName=TextLocalization.GetLocalisedName(imgName);
					imgName=getScreenSizedName(imgName);
					fi=null;
					fi=new FileInfo( Application.persistentDataPath+"/bscache/" + pName + "/" + imgName + ".jpg" );
					if( fi != null && fi.Exists ) {
						// The 4x4 texture is a placeholder; LoadImage resizes it to the JPEG's own
						// dimensions.
						newProd.coverImage=new Texture2D(4,4,TextureFormat.RGB24,false);
						newProd.coverImage.wrapMode=TextureWrapMode.Clamp;
						newProd.coverImage.LoadImage(File.ReadAllBytes( Application.persistentDataPath + "/bscache/" + pName + "/" + imgName + ".jpg"));
					}
					else {
						string pathToLoadCoverFrom = "BookShelf/Products/" + pName + "/" + imgName;
						newProd.coverImage=((Texture2D)Resources.Load( pathToLoadCoverFrom, typeof(Texture2D) ));
					}
					// First fallback, on non-English systems only: "<type>_en" with the screen
					// suffix, from the cache and then from Resources.
					if( newProd.coverImage == null && Application.systemLanguage!=SystemLanguage.English ) {
						imgName=newProd.panelType.ToLower( );
						imgName=imgName + "_en";
						imgName=getScreenSizedName(imgName);
						fi=null;
						fi=new FileInfo( Application.persistentDataPath+"/bscache/" + pName + "/" + imgName + ".jpg" );
						if( fi != null && fi.Exists ) {
							newProd.coverImage=new Texture2D(4,4,TextureFormat.RGB24,false);
							newProd.coverImage.wrapMode=TextureWrapMode.Clamp;
							newProd.coverImage.LoadImage(File.ReadAllBytes( Application.persistentDataPath + "/bscache/" + pName + "/" + imgName + ".jpg"));
						}
						else {
							newProd.coverImage=((Texture2D)Resources.Load( "BookShelf/Products/" + pName + "/" + imgName, typeof(Texture2D) ));
						}
					}
					// Last fallback: "<type>_en@2x" from Resources, whatever the screen scale or
					// language.
					if( newProd.coverImage == null ) {
						imgName=newProd.panelType.ToLower( );
						imgName=imgName + "_en";
						imgName=imgName + "@2x";
						newProd.coverImage=((Texture2D)Resources.Load( "BookShelf/Products/" + pName + "/" + imgName, typeof(Texture2D) ));
					}
					// Without a cover image after every fallback, the item is left off the shelf.
					if( newProd.coverImage == null ) {
						works=false;
						if( (debugXMLs) ) Debug.LogError( pName + " doesn't have a good image!" );
					}
					// The icon and the remaining fields are read only for items still working; a
					// missing icon does not drop the item.
					if( works ) {
						imgName="icon";
						imgName=getScreenSizedName(imgName);
						fi=null;
						fi=new FileInfo( Application.persistentDataPath+"/bscache/" + pName + "/" + imgName + ".jpg" );
						if( fi != null && fi.Exists ) {
							newProd.iconImage=new Texture2D(4,4,TextureFormat.RGB24,false);
							newProd.iconImage.wrapMode=TextureWrapMode.Clamp;
							newProd.iconImage.LoadImage(File.ReadAllBytes( Application.persistentDataPath + "/bscache/" + pName + "/" + imgName + ".jpg"));
						}
						else {
							string ip = "BookShelf/Products/" + pName + "/" + imgName;
							newProd.iconImage=((Texture2D)Resources.Load( ip, typeof(Texture2D) ));
						}
						// Requires pNode to have a URLScheme element; only the platform child
						// inside it is optional.
						if( ((pNode["URLScheme"] as UnityScript.Lang.Array)[0] as Hashtable)[platformString] != null ) {
							newProd.urlScheme=((((pNode["URLScheme"] as UnityScript.Lang.Array)[0] as Hashtable)[platformString] as UnityScript.Lang.Array)[0] as Hashtable)["@Scheme"] as string;
						}
						else if( debugXMLs ) {													
							print( pName+" doesn't have a URL Scheme for "+platformString );
						}
						// Staging reads the "Default" child, while Production below is keyed by
						// the platform string.
						if( ((pNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Staging"] != null ) {
							if( ((((pNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Staging"] as UnityScript.Lang.Array)[0] as Hashtable)["Default"] != null ) {
								string stagingGameID = ((((((pNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Staging"] as UnityScript.Lang.Array)[0] as Hashtable)["Default"] as UnityScript.Lang.Array)[0] as Hashtable)["@GameID"] as string;
								// A non-numeric or missing @GameID leaves the ID at 0.
								if( !int.TryParse(stagingGameID,out newProd.swerveStagingDefaultGameID) ) newProd.swerveStagingDefaultGameID=0;
								newProd.swerveStagingDefaultAPIKey=((((((pNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Staging"] as UnityScript.Lang.Array)[0] as Hashtable)["Default"] as UnityScript.Lang.Array)[0] as Hashtable)["@APIKey"] as string;
							}
							else if( debugXMLs ) {
								print( newProd.name+" doesn't have a Swerve Staging Default" );
							}
						}
						else if( debugXMLs ) {						
							print( newProd.name+" doesn't have a Swerve Staging" );
						}
						
						if( ((pNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Production"] != null ) {							
							if( ((((pNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Production"] as UnityScript.Lang.Array)[0] as Hashtable)[platformString] != null ) {
								string productionGameID = ((((((pNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Production"] as UnityScript.Lang.Array)[0] as Hashtable)[platformString] as UnityScript.Lang.Array)[0] as Hashtable)["@GameID"] as string;
								// As with staging, a non-numeric or missing ID becomes 0.
								if( !int.TryParse(productionGameID,out newProd.swerveProductionGameID) ) newProd.swerveProductionGameID=0;
								newProd.swerveProductionAPIKey=((((((pNode["Swrve"] as UnityScript.Lang.Array)[0] as Hashtable)["Production"] as UnityScript.Lang.Array)[0] as Hashtable)[platformString] as UnityScript.Lang.Array)[0] as Hashtable)["@APIKey"] as string;
							}
							else if( debugXMLs ) {
								print( newProd.name+" doesn't have a Swerve Production for "+platformString );
							}
						}
						else if( debugXMLs ) {
							print( newProd.name+" doesn't have a Swerve Production" );
						}
					}
					if( debugXMLs ) Debug.LogWarning( "Trying to push " + pName + "..." );
					if( works ) {
						// Products are pushed in the order of the items XML.
						tempProds.Push(newProd);
						if( debugXMLs ) Debug.LogWarning( "Pushing " + pName + "!!!" );
					}
				}
			}
			// When no item passes, products becomes an empty array, so the next buttonClicked
			// fills again; an invalid items XML leaves the previous array in place.
			products=tempProds.ToBuiltin( typeof(Product) ) as Product[];
		}
	}
	public virtual XMLNode findProductDetailsNode( string productName, XMLNode[] productNodes )
	{
		int boo;
		for( boo=0; boo<productNodes.Length; boo++ ) {
			if( ( productNodes[boo] as Hashtable )["@Name"] as string == productName ) {
				return productNodes[boo];
			}
		}
		print( "Returning null at findProductDetailsNode() from product: " + productName );
		return null;
	}
	/// <summary>
	/// Example: "icon" becomes "icon@4x" at scale 3 and stays "icon" at scale 1.
	/// </summary>
	public virtual string getScreenSizedName( string str )
	{
		int boo;
		boo=screenScale;
		switch( boo ) {
		case 2:
			str=str+"@2x";
			break;
		case 3:
			str=str+"@4x";
			break;
		default:
			str=str+string.Empty;
			break;
		}
		return str;
	}
	/// <summary>
	/// Finds the first "app/id" and returns the run of digits after it: for
	/// ".../app/id123456789?mt=8" the digits stop at '?' and 123456789 is returned. With no digits,
	/// or a value beyond int range, it returns 0.
	/// </summary>
	public virtual int convertIOSLinkToAppleID( string iOSLink )
	{			
		int start = 0;		
		int currIndex;
		string str;
		for( currIndex = 0; currIndex<iOSLink.Length-6; currIndex++ ) {
			str=string.Empty+iOSLink[currIndex]+iOSLink[currIndex + 1]+iOSLink[currIndex + 2]+iOSLink[currIndex + 3]+iOSLink[currIndex + 4]+iOSLink[currIndex + 5];
			if( str=="app/id") {
				start=currIndex+6;
				// Setting the index past the end ends the loop at the first match.
				currIndex=iOSLink.Length;
			}
		}
		string numberString = string.Empty;
		for( currIndex = start; currIndex<iOSLink.Length; currIndex++ ) {
			// Characters are collected while isNumber accepts them; the first one it rejects ends
			// the loop.
			if( isNumber( iOSLink[currIndex] ) ) {
				numberString=numberString+iOSLink[currIndex];
			}
			else {
				currIndex=iOSLink.Length;
			}
		}
		int iOSID = 0;
		if( !int.TryParse( numberString,out iOSID ) ) iOSID=0;
		return iOSID;
	}
}
