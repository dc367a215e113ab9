/*
 * MyProspects is 0 and the default; AllProspects is 1.
 */
namespace IxreVio.Tims.ViewModels
{
	public enum ProspectsPageMode
	{
		MyProspects,
		AllProspects
	}
}
