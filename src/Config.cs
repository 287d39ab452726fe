/*
 * Holds app-wide static settings: package and store identifiers, version numbers, product name,
 * service ids, link addresses and the catalog of purchasable gold packs. Other code reads these
 * values directly without creating a Config, and the non-const fields can be reassigned at run
 * time.
 */
using UnityEngine;
using System.Collections.Generic;

public class Config
{

	public const string settingKeyStore = "com_classic_bounce_KeyStore";
	public const string settingLogo = "icon";
	public const string package_name = "com.classic.bounce";

	
	/// <summary>
	/// versionCode and settingVersionCode both hold 30, and the two version names carry the same
	/// 1.3 number, one with a label prefix.
	/// </summary>
	public static int versionCode = 30;
	public static string versionName = "Version:1.3";

	public static int settingVersionCode = 30;
	public static string settingVersionName = "1.3";
	public static string settingProductName = "Bounce";



	public static string settingAliasName = "com.classic.bounce";

	public static string default_cp = "default_renbedor";
	public static string pushNotifiactionID = "YOUR_PUSH_APP_ID";
	public static string googleProjectID = "YOUR_GOOGLE_PROJECT_ID";
	/// <summary>
	/// Each entry gives a product id, a display price as text, the gold granted, a title, a
	/// description and a diamond amount, which is 0 for all four packs.
	/// </summary>
	public static List<Inapp> listInapp = new List<Inapp> ()
	{
		new Inapp("com.classic.bounce.gold1","$0.99",300,"Gold Pack 1","300 gold",0),
		new Inapp("com.classic.bounce.gold2","$3.99",1500,"Gold Pack 2","1500 gold",0),
		new Inapp("com.classic.bounce.gold3","$8.99",3800,"Gold Pack 3","3800 gold",0),
		new Inapp("com.classic.bounce.gold4","$19.99",9900,"Gold Pack 4","9900 gold", 0),
	}
	;
	public static string keyaliasPass = "YOUR_KEY_ALIAS_PASSWORD";
	public static string keystorePass = "YOUR_KEYSTORE_PASSWORD";

	public static string FB_APPLINK_URI = "https://fb.me/YOUR_APP_LINK_ID";
	public static string FB_APPLINK_PICTURE_URI = "http://share.example/images/share_facebook.png";
	public static string MORE_GAME_URI = "http://moregames.example:8080/apps/search/findByType";
	public static string inappAndroidKeyHash = "YOUR_PLAY_LICENSE_KEY";
	
	
	public static string AdmobId = "YOUR_ADMOB_AD_UNIT_ID";
	public static string Google_Analystic_Android = "YOUR_ANALYTICS_ID_ANDROID";
	public static string Google_Analystic_IOS = "YOUR_ANALYTICS_ID_IOS";
	public static string Google_Analystic_Other = "YOUR_ANALYTICS_ID_ANDROID";

}
