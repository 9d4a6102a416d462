/*
 * A store price: an amount in a currency, shown on buttons as "$0.99" for the currencies with a
 * common sign and as "0.99 CHF" for the others.
 */
using System.Collections.Generic;
using System.Globalization;

public class InAppPrice
{
	public decimal amount;
	public string currency;

	static readonly Dictionary<string, string> _signs = new Dictionary<string, string>() {
		{"USD", "$"}, {"EUR", "€"}, {"GBP", "£"}, {"JPY", "¥"},
	};

	public InAppPrice(decimal amount, string currency)
	{
		this.amount = amount;
		this.currency = currency;
	}

	public override string ToString()
	{
		string value = decimal.Round(amount, 2).ToString("0.00", CultureInfo.InvariantCulture);
		string sign;
		if (currency != null && _signs.TryGetValue(currency, out sign)) {
			return sign + value;
		}
		return value + " " + currency;
	}
}
