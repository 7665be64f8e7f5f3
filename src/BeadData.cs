/*
 * Holds an inspector-filled list of prefab sets, one per bead type, and looks a set up by its
 * type. The lookup returns null when the type is outside the bead range or has no entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeadData : MonoBehaviour {

    [System.Serializable]
    public class BeadObjectGroup
    {
        public eItemType beadType = eItemType.BeadType_1;

        public GameObject prefabBeadObject;

        public GameObject prefabNormalParticleObject;

        public GameObject prefabFeverPrticleObject;

        public GameObject prefabLobbyBeadSkinObject;

    }

    public List<BeadObjectGroup> beadObjectGroup = new List<BeadObjectGroup>();

    public BeadObjectGroup GetBeadObjectGroup(eItemType beadtype)
    {
        // Min is inclusive and Max exclusive. Find returns the first matching entry, so any later
        // duplicate of a type is never reached.
        if ( eItemType.BeadType_Min <= beadtype && beadtype < eItemType.BeadType_Max)
        {
            BeadObjectGroup group = beadObjectGroup.Find(x => x.beadType == beadtype);
            if ( group != null)
            {
                return group;
            }
        }

        return null;
    }
}
