/*
 * Loads all enemy descriptors once through EnemyUnitsParser at construction and looks them up by
 * type, returning the first match or null when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class EnemyUnitDescriptorCollection
{
	private readonly List<EnemyUnitDescriptor> descriptors;

    public EnemyUnitDescriptorCollection()
    {
        descriptors = EnemyUnitsParser.Read();
    }

    public EnemyUnitDescriptor GetDescriptor(EnemyType type)
    {
        return descriptors.AsEnumerable().FirstOrDefault(a => a.type == type);
    }
}
