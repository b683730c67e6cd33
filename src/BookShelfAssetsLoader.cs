/*
 * Downloads bookshelf data into a disk cache on a GameObject that persists across scenes: an items
 * list, a products XML and one cover image per listed item. When the items list has changed, it
 * then copies it over the stored items.xml. The fetchAssets coroutine starts from Start and again
 * when the app resumes. The fetching flag guards both start points, so a second run is not started
 * while one is active. Each request is awaited by polling with a timeout. Any download not served
 * from cache marks the shelf updated, which callers read through isBookShelfUpdated and clear with
 * bookShelfUpdateRecieved.
 */
using System;
using UnityEngine;
using System.Collections;
using System.IO;

using System.Collections.Generic;

[System.Serializable]
public class BookShelfAssetsLoader : MonoBehaviour
{
    /// <summary>
    /// Chooses the platform string: Amazon maps to "Android.Amazon", anything else to
    /// "Android.GooglePlay".
    /// </summary>
    private AndroidPlatforms androidPlatform;
    private string bundleIdentifier;
    /// <summary>
    /// Base URL for products.xml and for per-product images, requested as base/product/image.jpg.
    /// </summary>
    private string allProductsUrl = "http://assets.example/global.production/catalog/products";
	private XMLParser parser = new XMLParser( );
    private int screenScale = 1;

    /// <summary>
    /// Raised at the end of a run that pulled new data and stays true until bookShelfUpdateRecieved
    /// clears it.
    /// </summary>
    private bool bookShelfUpdated;


    private string itemsXmlUrl;
    /// <summary>
    /// True while fetchAssets runs; Start and OnApplicationPause check it before starting a run.
    /// </summary>
    private bool fetching;
    private bool fetchingAvailable;

    public virtual void Awake()
    {
        // Renames itself briefly so GameObject.Find with the original name can only match another
        // object; if one exists, this copy is destroyed, keeping a single loader alive across
        // scene loads.
        string tempStr = name;
        name = tempStr + "(temp)";
        if (GameObject.Find (tempStr) != null) Destroy (this.gameObject); //destroy if GO already Exists
        name = tempStr;

        DontDestroyOnLoad(this.gameObject);
    }

    public virtual IEnumerator Start()
    {
        // A fetch starts only when fetchingAvailable is set.
        if (fetchingAvailable && !fetching) StartCoroutine(fetchAssets());
        yield return new WaitForSeconds(0);
    }

    public virtual IEnumerator fetchAssets()
    {

        fetching = true;
        bool bookShelfItemUpdated = false;

        // With no network the run ends at once and clears fetching, so a later resume can retry.
        if (Application.internetReachability ==NetworkReachability.NotReachable)
        {
            fetching = false;
            yield break;
        }


        string fileName = null;
        string platform = null;

        HTTP.Request request = null;
        HTTP.DiskCacheOperation cacheOperation = null;
		XMLNode itemsNode = null;
        float time;

        StreamReader streamReader = null;
        FileInfo theSourceFile = null;
        string xmlText = null;
        string txt = null;

        string productName = null;

        string panelType = null;

	    bool itemsXmlUpdated = false;


        if (androidPlatform == AndroidPlatforms.Amazon) platform = "Android.Amazon";
        else platform = "Android.GooglePlay";
    

        // The items list is cached under this name and replaces items.xml only after the covers
        // have been requested (see the copy below).
        fileName = "items_PARALEL.xml";

        request = new HTTP.Request("get", itemsXmlUrl);

        cacheOperation = HTTP.DiskCache.Instance.Fetch(request, "XMLs", fileName);

        bool noResponse = false;


        time = Time.time;
        // Polls once per frame until the cache operation finishes or 5 seconds pass; after a
        // timeout the operation is read as it stands.
        while ((!cacheOperation.isDone) && (Time.time - time < 5.0F))
            yield return null;

        // noResponse is set only from the items list request and is reused for the products
        // request and the cover fallbacks below.
        if (cacheOperation.request.response == null) noResponse = true;

        if (!noResponse)
        {
            // A status of 400 or above counts as no response; 304 means the cached copy is
            // current, so the whole run stops without fetching products or images.
            if (cacheOperation.request.response.status >= 400) noResponse = true;
            if (cacheOperation.request.response.status == 304) //Not Modified
            {
                Debug.Log("No changes to bookshelf products: response code = " + cacheOperation.request.response.status);
                fetching = false;
                yield break;
            }

        }

 

        if (noResponse) Debug.LogError("!!!!!Invalid url: " + itemsXmlUrl + "!!!!!!!!!!!!" );

        // A download not served from cache marks both the shelf and the items list as changed.
        if (!cacheOperation.fromCache) { bookShelfItemUpdated = true; itemsXmlUpdated = true; }

        streamReader = null;
        theSourceFile = null;

        // Reads the file back from the disk cache folder persistentDataPath/bscache/XMLs; if it is
        // absent, the bundled Resources copy is parsed instead.
        theSourceFile = new FileInfo(Application.persistentDataPath + "/bscache/XMLs/" + fileName);
            
        if (theSourceFile != null && theSourceFile.Exists)
        {
            streamReader = theSourceFile.OpenText();
            xmlText = string.Empty;
            txt = streamReader.ReadLine();
            // Rebuilds the text line by line, ending each line with "\n".
            while (txt != null) { xmlText += txt + "\n"; txt = streamReader.ReadLine(); }
            itemsNode = parser.Parse(xmlText);
            streamReader.Close();
        }
        else
        {
            Debug.LogWarning("Using fallback version of items.xml");
            TextAsset fallBackItemsXml = (TextAsset)Resources.Load("BookShelf/XMLs/items", typeof(TextAsset));
            itemsNode = parser.Parse(fallBackItemsXml.text);
        }

        fileName = "products.xml";

        request = new HTTP.Request("get", allProductsUrl + "/" + fileName);
        
        cacheOperation = HTTP.DiskCache.Instance.Fetch(request, "XMLs", fileName);
        


        time = Time.time;
        while ((!cacheOperation.isDone) && (Time.time - time < 5.0F))
            yield return null;

        // The products request is awaited only for its cache state; its content is not parsed
        // here.
        if (noResponse) Debug.LogError("!!!!!Invalid url: " + allProductsUrl + "/" + fileName + "!!!!!!!!!!!!");
        else
        if (!cacheOperation.fromCache) bookShelfItemUpdated = true;




        Debug.Log("Fetching XML Files Finished!");
            


        // Expected shape: Shelf is an array whose first entry holds an Item array, and each item
        // has @Product and @Type attributes. If Shelf or Item is missing, the run stops and
        // nothing is marked updated.
        if (itemsNode["Shelf"] == null)
        {
            Debug.LogError("Invalid itemsList XML");
            fetching = false;
            yield break;
        }
        if (((itemsNode["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] == null)
        {
            Debug.LogError("Invalid itemsList XML");
            fetching = false;
            yield break;
        }

        int productListLength = (((itemsNode["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array).length;


        for(int i=0; i<productListLength; i++)
        {

            // The cover loop reports the first half of progress; with 4 items, i=2 logs
            // floor(2*50/4)=25%.
            Debug.Log("Fetching Bookshelf Items: " + Mathf.FloorToInt(i * 50.0f / (productListLength * 1.0f))+"%");

            productName = ((( (itemsNode["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[i] as Hashtable)["@Product"] as string;
            panelType = ((((itemsNode["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[i] as Hashtable)["@Type"] as string;

            // The cover name is the lowercased panel type, then localised, then screen-sized. At
            // screenScale 2 the localised name gains "@2x"; the file is fetched from
            // base/product/name.jpg and cached in a folder named after the product.
            string coverImageName = panelType.ToLower();

            coverImageName = TextLocalization.GetLocalisedName(coverImageName);

            coverImageName = getScreenSizedName(coverImageName);
            

            request = new HTTP.Request("get", allProductsUrl+"/"+productName+"/"+coverImageName+".jpg");

            cacheOperation = HTTP.DiskCache.Instance.Fetch(request, productName, coverImageName + ".jpg");

                
            time = Time.time;
            // Images get a 10-second wait instead of 5.
            while ((!cacheOperation.isDone) && (Time.time - time < 10.0F))
                yield return null;
            
            if (!cacheOperation.fromCache) bookShelfItemUpdated = true;
                
            // When the items list request got no response, the English cover (type + "_en") is
            // requested as well.
            if (noResponse)
            {

                coverImageName = panelType.ToLower();

                coverImageName = coverImageName+"_en";

                coverImageName = getScreenSizedName(coverImageName);

                request = new HTTP.Request("get", allProductsUrl + "/" + productName + "/" + coverImageName + ".jpg");

                cacheOperation = HTTP.DiskCache.Instance.Fetch(request, productName, coverImageName + ".jpg");


                time = Time.time;
                while ((!cacheOperation.isDone) && (Time.time - time < 10.0F))
                    yield return null;

                if (!cacheOperation.fromCache) bookShelfItemUpdated = true;
            }

        }


        theSourceFile = null;

        // If items.xml has never been written, the copy below is forced even when the items list
        // came from cache.
        theSourceFile = new FileInfo(Application.persistentDataPath + "/bscache/XMLs/"+ "items.xml");
            
        if (theSourceFile == null || !theSourceFile.Exists)
            itemsXmlUpdated = true;


        if (itemsXmlUpdated)
        {
            theSourceFile = null;
            theSourceFile = new FileInfo(Application.persistentDataPath + "/bscache/XMLs/" + "items_PARALEL.xml");
            if (theSourceFile != null && theSourceFile.Exists)
            {
                // Overwrites items.xml with the items_PARALEL.xml copy and flags the shelf as
                // updated.
                System.IO.File.Copy(Application.persistentDataPath + "/bscache/XMLs/" + "items_PARALEL.xml", Application.persistentDataPath + "/bscache/XMLs/" + "items.xml",
                    true);

                bookShelfItemUpdated = true;
            }
        }


        // Fetches a screen-sized icon per product and reports progress from 50% to 100%; it runs
        // only when platform equals "iOS".
        if (platform == "iOS")
        {

           for(int i=0; i<productListLength; i++)
            {

                // With 4 items, i=2 logs floor(50+50*0.5)=75%.
                Debug.Log("Fetching Bookshelf Items: " + Mathf.FloorToInt(50 + 50 * (i / (1.0f * productListLength))) + "%");

                productName = ((( (itemsNode["Shelf"] as UnityScript.Lang.Array)[0] as Hashtable)["Item"] as UnityScript.Lang.Array)[i] as Hashtable)["@Product"] as string;

                string iconName = "icon";

                iconName = getScreenSizedName(iconName);

                          
                request = new HTTP.Request("get", allProductsUrl + "/" + productName + "/" + iconName + ".jpg");
                cacheOperation = HTTP.DiskCache.Instance.Fetch(request, productName, iconName + ".jpg");

                 
                time = Time.time;
                while ((!cacheOperation.isDone) && (Time.time - time < 10.0F))
                    yield return null;
                
                    if (!cacheOperation.fromCache) bookShelfItemUpdated = true;
            }

        }

        Debug.Log("Fetching Bookshelf Items: 100% - Done!");


        // The shared flag is only raised here; consumers clear it.
        if (bookShelfItemUpdated) bookShelfUpdated = true;

        // Releases the guard so a later Start or resume can fetch again.
        fetching = false;

    }





    public virtual bool isBookShelfUpdated()
    {
        return bookShelfUpdated;
    }

    /// <summary>
    /// Acknowledges an update, so isBookShelfUpdated reports false until a later run brings new
    /// data.
    /// </summary>
    public virtual void bookShelfUpdateRecieved()
    {
        bookShelfUpdated = false;
    }


    /// <summary>
    /// On resume (pauseStatus false) a fetch starts under the same guard as in Start.
    /// </summary>
    public virtual void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (fetchingAvailable && !fetching) StartCoroutine(fetchAssets());
        }
    }

    /// <summary>
    /// Other scale values leave the name unchanged; "icon" at scale 3 becomes "icon@4x".
    /// </summary>
    public virtual string getScreenSizedName(string str)
    {
        switch (screenScale)
        {
            case 1:
                break;
            case 2:
                str += "@2x";
                break;
            case 3:
                str += "@4x";
                break;
        }

        return str;
    }

    public virtual AndroidPlatforms GetAndroidPlatform()
    {
        return androidPlatform;
    }

    public virtual void Main()
    {
    }
}
