/*
 * Builds a text dump of OGKey by reflection: a heading line, then each public static field with
 * lists flattened into one bracketed line.
 */
using System.Collections;
using System.Reflection;
using System.Text;

public static class OGKeyUtil
{
	/// <summary>
	/// One "name = value" line for each public OGKey setting; lists show their items.
	/// </summary>
	public static string PrintOGKey()
	{
		StringBuilder sb = new StringBuilder("[ OGKey ]\n");
		// The Public flag skips private fields such as ServerPort; .NET does not guarantee
		// GetFields' order.
		foreach (FieldInfo field in typeof(OGKey).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			object value = field.GetValue(null);
			IEnumerable items = value as IEnumerable;
			// A string is IEnumerable of char, so it is excluded here to print whole.
			if (items != null && !(value is string))
			{
				StringBuilder list = new StringBuilder();
				foreach (object item in items)
				{
					OGBillingProductData product = item as OGBillingProductData;
					// Products print as their ID, e.g. [tablefull_remove_ads]; other items print
					// with ToString.
					list.Append(list.Length > 0 ? ", " : string.Empty).Append(product != null ? product.ID : item);
				}
				value = "[" + list + "]";
			}
			sb.AppendFormat("{0} = {1}\n", field.Name, value);
		}
		return sb.ToString();
	}
}
