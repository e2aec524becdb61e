// Stand-in for the data classes of Prime31's Amazon in-app purchasing plug-in (AmazonItem, AmazonReceipt); plain data.
public class AmazonItem {
	public string description { get; set; }
	public string sku { get; set; }
	public string price { get; set; }
	public string title { get; set; }
}

public class AmazonReceipt {
	public string sku { get; set; }
}
