/*
 * Angled item with a settable MortarRotation3 and a Changed event.
 */
namespace ZalraLix
{
	public interface IAngled
	{
		ZalraLix.Choreography_Data_Model.MortarRotation3 MortarRotation { get; set; }

		event BaseModel.ChangedDelegate Changed;
	}
}
