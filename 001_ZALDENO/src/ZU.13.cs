namespace ZALDENO
{
	public static partial class ZU
	{
	}
}
