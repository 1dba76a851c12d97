// Stand-in for the TrelloAPI client asset: TrelloCard, the fields of a card to upload.
namespace TrelloAPI
{
	public class TrelloCard
	{
		public string name;
		public string desc;
		public string pos = "bottom";
	}
}
