/*
 * Holds store product identifiers and a plain data record that describes one store listing.
 */
using UnityEngine;
using UnityEngine.Purchasing;


public class Products
{
	const string packageName = "com.zalmevel.mmmfingers2.";

	/// <summary>
	/// Built from the prefix by constant concatenation, so it stays a compile-time constant and can
	/// be used as a switch case label.
	/// </summary>
	public const string remove_ads = packageName + "removeads";

	public Products ()
	{
	}
}

public class Product
{
    public string productId;
    public string title;
    public string description;
    /// <summary>
    /// Price fields are kept as text, exactly as passed in.
    /// </summary>
    public string price;
    public string currencySymbol;

    public string formattedPrice;
    public string currencyCode;

    public Product ()
	{
	}

    public Product (string productId, string title, string description, string price, string currencySymbol, string formattedPrice, string currencyCode)
	{
        this.productId = productId;
        this.title = title;
        this.description = description;
        this.price = price;
        this.currencySymbol = currencySymbol;

        this.formattedPrice = formattedPrice;
        this.currencyCode = currencyCode;
    }
}
