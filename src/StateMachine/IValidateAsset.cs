/*
 * Declares an asset that can validate itself and returns whether it is valid.
 */
namespace StateMachine
{
	public interface IValidateAsset 
	{
		bool ValidateAsset();
	}
}
