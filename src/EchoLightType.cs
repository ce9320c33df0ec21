using UnityEngine;

/// <summary>
/// OFF is 0, so an unset light type is off.
/// </summary>
public enum EchoLightType
{
	OFF = 0,																//выключено
	MAIN_DIRECTIONAL = 1,													// дневной свет
	MAIN_POINT = 2,															// точечный свет
	FOUR_POINT = 3
}
