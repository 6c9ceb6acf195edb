/*
 * Checks BillingProduct's analytics fields: the gem count is the hard-currency change for a paid
 * purchase and 0 for a failed one, with the same four entries either way. The assembly attribute
 * turns off parallel runs, because the test classes share the static scene, clock and console.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BillingProductTests
{
	[Fact]
	public void AnalyticsFieldsReportGemsOnlyOnSuccess()
	{
		var product = new BillingProduct { title = "Gem pile", gems = 500, discount = 0.2f, type = "GemBonus" };

		Dictionary<string, object> paid = product.GetAnalyticsField(true);
		Dictionary<string, object> failed = product.GetAnalyticsField(false);

		Assert.Equal(500, paid["hard_currency_change"]);
		Assert.Equal(0, failed["hard_currency_change"]);
		foreach (var fields in new[] { paid, failed })
		{
			Assert.Equal("Gem pile", fields["type"]);
			Assert.Equal(0.2f, fields["discount_percent"]);
			Assert.Equal("GemBonus", fields["context_of_offer"]);
			Assert.Equal(4, fields.Count);
		}
	}
}
