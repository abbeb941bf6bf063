using System.Collections.Generic;

/// <summary>
/// A unit that carries other units (outequip) drawn on it: their sprites and places keyed
/// "direction.index", for each direction of the carrier's animation.
/// </summary>
internal interface ITroopCarrier
{
	Dictionary<string, OutequipPair> positions { get; }
}
