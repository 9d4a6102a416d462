/*
 * A real-money product: its store id (given by PaymentProvider.addProduct), its price, and the
 * store's own record of it once the store has one.
 */
using UnityEngine.Purchasing;

public class InAppProduct
{
	public string id;
	public InAppPrice price;
	public Product storeProduct;

	public static InAppProduct create(decimal amount, string currency)
	{
		InAppProduct product = new InAppProduct();
		product.price = new InAppPrice(amount, currency);
		return product;
	}
}
