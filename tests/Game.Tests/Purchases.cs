// Test code alone may make a purchase succeed: it raises the billing plug-in's success event, as
// the store would after a real payment.
using System;
using System.Reflection;
using OnePF;

static class Purchases
{
	public static void Succeed(string payload)
	{
		FieldInfo field = typeof(OpenIABEventManager).GetField("purchaseSucceededEvent", BindingFlags.Static | BindingFlags.NonPublic);
		((Action<Purchase>)field.GetValue(null))(new Purchase(ManagerIAP.SKU_PLUS_EDITION, payload, 0));
	}
}
