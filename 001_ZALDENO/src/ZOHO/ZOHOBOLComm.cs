namespace ZALDENO
{
	/// <summary>
	/// Answer of the product's web service (API/ZOHO/CFBOL.aspx): Success is CS.success or
	/// "error" with Message; the other members are filled as the call (CF) asks.
	/// </summary>
	public class ZOHOBOLComm
	{
		public string Success { get; set; }
		public string Message { get; set; }
		public string AuthToken { get; set; }
		public string AccessToken { get; set; }
		public bool IsUpdateZtoTallyApp { get; set; }
		public ZohoOrganization objZohoOrganization { get; set; }

		/// <summary>
		/// The signed-in user's client id (desktop sign-in, CF=5).
		/// </summary>
		public int ClientId { get; set; }
	}
}
