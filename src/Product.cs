/*
 * Serializable record of one bookshelf product: textures, panel type, links, identifiers and an
 * installed flag.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Product{

	public string name;
	public Texture2D iconImage;
	public Texture2D coverImage;
	public string panelType;
	public string url;
	public int appleID;
	public string urlScheme;
	public int swerveStagingDefaultGameID;
	public string swerveStagingDefaultAPIKey;
	public int swerveProductionGameID;
	public string swerveProductionAPIKey;
    public string strapImageName;

    
    public bool isInstalledOnDevice;


    public Product()
    {
        // Starts as an empty string rather than null.
        strapImageName = string.Empty;
    }

}
