using System.Linq;
using Xunit;
using ZALDENO;
using ZALDENO.ZOHO;

namespace Tests
{
    /// <summary>
    /// The Zoho HTTP layer under the jobs, called as the program calls it (ZU with client 101's token from the site),
    /// against the ZohoBooks stand-in (organisation 60001234567).
    /// </summary>
    public class ZohoApiTests
    {
        const string Org = "60001234567";

        [Fact]
        public void AListIsReadPageAfterPageWhileZohoSaysThereIsMore()
        {
            using (new Hosts(tally: false))
            {
                string token = ZU.GetAuthToken(eZohoApp.ZohoBooks, 101);
                // Zoho gives at most 200 records a page, whatever per_page asks: make 201 contacts.
                int held = ZU.GetList<ContactList>(new ZPara(), Org, AuthToken: token, PageNo: 0, ClientId: 101).contacts.Count;
                for (int i = held; i < 201; i++)
                    Assert.NotNull(ZU.Create<Contact>(new Contact { contact_name = "Paging " + i }, Org, token, ClientId: 101).contact_id);

                var all = ZU.GetList<ContactList>(new ZPara(), Org, AuthToken: token, PageNo: 0, ClientId: 101);
                Assert.Null(all.ErrorMessage);
                Assert.Equal(201, all.contacts.Select(c => c.contact_id).Distinct().Count());
                Assert.All(all.contacts, c => Assert.Equal(Org, c.OrganizationId));
                // A given page number reads that page only.
                Assert.Equal(200, ZU.GetList<ContactList>(new ZPara(), Org, AuthToken: token, PageNo: 1, ClientId: 101).contacts.Count);
            }
        }

        [Fact]
        public void ZohosRefusalReachesTheCallerAsItsErrorMessage()
        {
            using (new Hosts(tally: false))
            {
                string token = ZU.GetAuthToken(eZohoApp.ZohoBooks, 101);
                // A list, a record by id and a new record, each refused by Zoho (and again after one token refresh).
                Assert.Equal("Invalid value passed for organization_id", ZU.GetList<InvoicesList>(new ZPara(), "60000000000", AuthToken: token, ClientId: 101).ErrorMessage);
                Assert.Equal("Invoice does not exist.", ZU.Get<Invoice>("999", Org, AuthToken: token, ClientId: 101).ErrorMessage);
                Assert.Equal("customer_id is required.", ZU.Create<Invoice>(new Invoice { reference_number = "R-1" }, Org, token, ClientId: 101).ErrorMessage);
            }
        }
    }
}
