using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Prime31;

/*
 * This class fetches the product list from a PHP server and stores it locally for others to use.
 */


public class FacebookProducts : MonoBehaviour
{
	static FacebookProducts					_instance;

	public	bool							persist = false;	// persist through scene loads?
	[HideInInspector] public bool			initialised = false;

	public	bool							debug	= false;
	public	string							path	= string.Empty;
	public	string							testerID = string.Empty;
	public	string							testServerURL = string.Empty;
	public  string                          hashSecret = "HASH_SECRET_PLACEHOLDER";
	
	public	List<FBProduct>					products = new List<FBProduct>();

	
	string debugMessage = string.Empty;
	
	private IDictionary<string, FBProduct> creditPurchaseStack = new Dictionary<string, FBProduct>();

	

	
	public static FacebookProducts instance {
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(FacebookProducts)) as FacebookProducts;
			}

			
			return _instance;
		}
	}

	
	public void Awake()
	{
		// skip if not on the facebook platform
		if (!ProgressManager.SharedInstance.isFacebook)
		{
			return;
		}

		if (persist)
		{
			DontDestroyOnLoad (this);
		}
	
		// first load product list (and user tuning values)
		StartCoroutine(Initialise());
	}


	IEnumerator Initialise()
	{
		
		yield return StartCoroutine(LoadProductList());
		// Set only after the list request has finished and been processed; callers should check
		// this before reading products.
		initialised=true;
	}

	
	// Get product with ID
	public FBProduct GetProduct(int id)
	{
		return products.Find(i => i.id == id);
	}

	
	// Buy item with specified ID
	public void BuyItem(int id)
		
	{
		// Every product with a matching id starts a purchase; an unknown id does nothing.
		foreach(FBProduct p in products)
		{
			if(p.id == id)
			{
				BuyItemWithCredits(p);
			}
		}

	}

	public void BuyItemWithCredits(FBProduct product)
	{
		// The key is the UTC time text plus the product id, so two purchases of the same product
		// within the same clock tick share one key and the later one overwrites the earlier entry.
		string mdHash = DateTime.UtcNow + "-"  + product.id;
		
		
		creditPurchaseStack[mdHash] =  product;
		
		
		if(Application.isEditor)
			
		{
			Debug.Log("In editor = not doing the call");
			// In the editor no payment happens; success is reported at once so the balance request
			// still runs.
			CreditsPurchaseSuccess(mdHash);
			return;
		}
		
		// The page calls back CreditsPurchaseSuccess or CreditsPurchaseFail with this key; a key
		// not in creditPurchaseStack is only logged.
		Application.ExternalCall("PlaceOrder",product.id , mdHash, Application.unityVersion);

		return;
	}


	public void CreditsPurchaseSuccess(string stackKey)
	{
		debugMessage="credit purchase success: "+ stackKey;
		
		if (creditPurchaseStack.ContainsKey(stackKey))
		{
			// The server is asked for every transaction after the stored ID, so the coin total
			// comes from the server and the product's gamecoins value is not used here.
			StartCoroutine(AddNewCoinPurchases());
		}
		else
		{
			Debug.Log ("Purchase callback with unknown key: '" + stackKey + "'" );
		}
	}

	
	public void CreditsPurchaseFail(string stackKey)
	{
		debugMessage="credit purchase fail: "+ stackKey;
		
		if (creditPurchaseStack.ContainsKey(stackKey))
		{
			creditPurchaseStack.Remove(stackKey);
		}
		else
		{
			Debug.Log ("Purchase fail callback with unknown key: '" + stackKey + "'" );
		}
	}
	
	

	
	// call the server with the specified command, set the destination to host, and put the params in the body
	public WWW CallServer(string cmd)
	{
		return CallServer(cmd, null);
	}

	public WWW CallServer(string cmd, IDictionary<string,string> args)
	{
		
		// In the editor the test server URL is put in front and the test flag and tester ID are
		// appended, so editor calls never reach the live path alone.
		string url = path + "index.php?q=" + cmd;
		
		if(Application.isEditor)
			url = testServerURL + url + "&test=true" + "&fbid=" + testerID;
		
		if(debug)
			Debug.Log("URL: "+url);
		

		
		
		// check if paramaters given, if so convert over
		

		WWW w;
		if (args != null)
		{
			
			
			string debugstring = string.Empty;
			
			
			WWWForm form = new WWWForm();
			foreach(var entry in args)
			{
				form.AddField(entry.Key, entry.Value);
				debugstring += entry.Key + "=>" + entry.Value + "\n";
			}
			
			if(debug)
				Debug.Log("args: " + debugstring);
						
			w = new WWW(url, form); 
		}
		else
		{
			w = new WWW(url);
		}

		
		return w;
	}
	
	
	
	// do the server call to fetch the list of products
	IEnumerator LoadProductList ()
	{
		
		WWW call = CallServer("products/list");
		
		yield return call; 
		
		if(debug)
			Debug.Log(call.text);
		
		IDictionary<string, object> data = JSON.Decode(call.text);
		call.Dispose();
		
		ProcessProductList(data);

		// Convert the products to the generic form
		IAPShim.SharedInstance.ConvertProductsToGeneric();
	}
	
	
	
	public IEnumerator AddNewCoinPurchases ()
	{
		
		int lastTransaction = ProgressManager.SharedInstance.GetProgressStore().lastFBTransactionID;
		Debug.Log("old transactionID " + lastTransaction);
		
		IDictionary<string, string> call_args = new Dictionary<string, string> ();
		call_args["lastTransactionID"] = lastTransaction.ToString();
		WWW call = CallServer("item/balance", call_args);
		yield return call; 
		if(debug)
			Debug.Log(call.text);
		
		IDictionary<string, object> data = JSON.Decode(call.text);
		call.Dispose();
		// A failed request credits nothing now; the stored transaction ID lets the next balance call credit it.
		if (data == null) yield break;
		
		foreach(var entry in data)
		{
			Debug.Log(entry.Key + ": "+entry.Value);
		}
		
		
		string coins = data["coins"] as string;
		string transactionID = data["transactionID"] as string;
		
		Debug.Log("new Coins: " + coins);
		Debug.Log("new transactionID " + transactionID);
		
		// The server sends the literal text "null" when there is nothing new; the ID check stops
		// the same transaction being credited twice.
		if(coins != "null" && transactionID != "null" && lastTransaction != int.Parse(transactionID))
		{
			// The transaction ID is stored and saved only after the coins are added, so a crash in
			// between can leave the old ID in place and credit the same purchase again.
			ProgressManager.SharedInstance.AddLoot(int.Parse(coins), false, false);
			ProgressManager.SharedInstance.GetProgressStore().lastFBTransactionID = int.Parse(transactionID);
			ProgressManager.SharedInstance.Save();
		}
	}
	
	
	// do the server call to fetch the list of products
	public void LoadProductListEditor ()
	{
		
		WWW call = CallServer("products/list");
		
		// wait up to 10 seconds
		float start = Time.realtimeSinceStartup;
		float MAX_TIME = 10;
		
		// This loop blocks the main thread while polling; after 10 seconds it gives up and parses
		// whatever text has arrived.
		while (!call.isDone)
		{
			if ((Time.realtimeSinceStartup - start) > MAX_TIME)
				break;
		}
		if(debug)
			Debug.Log(call.text);
		
		IDictionary<string, object> data = JSON.Decode(call.text);
		call.Dispose();
		
		ProcessProductList(data);
	}
	

	// Process the data for a product list from the server
	void ProcessProductList (IDictionary<string, object> data)
	{
		
		if (data != null && data.ContainsKey("products"))
		{
			// load a backup of products
			List<FBProduct> previousProducts = products;
			
			// Only replaced when the response has a "products" key, so a reply without it leaves
			// the current list untouched.
			products = new List<FBProduct>();
			
			
			List<object> products_data = data["products"] as List<object>;
			
			foreach (object o in products_data)
			{
				IDictionary<string, object> product_data = o as IDictionary<string, object>;
				
				
				int id = int.Parse(product_data["id"] as string);
				// An existing FBProduct with the same id is reused and updated, so references
				// other code holds stay valid; products absent from the new list are dropped.
				FBProduct product = previousProducts.Find(i => i.id == id);
				
				// load a new product
				if (product == null)
				{
					product = new FBProduct();
				}
				
				product.name = product_data["name"] as string;
				product.credits = int.Parse(product_data["credits"] as string);
				product.description = product_data["description"] as string;
				product.gamecoins = int.Parse(product_data["gamecoins"] as string);
				product.id = int.Parse(product_data["id"] as string);
				product.image = product_data["image"] as string;
				
				products.Add(product);
				
			}
		}
	}




}
