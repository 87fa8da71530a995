/*
 * Holds an inspector-set list of maps and copies the chosen map's helicopter and zone settings
 * into a StartDesc. Initialize must run before FillDefaultMap, because Initialize is what picks
 * the default map; until then that field is null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class MapsConfig : ScriptableObject, IMapsConfig
    {
        [SerializeField] MapData[] _maps;
        private Dictionary<string, MapData> _data = new Dictionary<string, MapData>();
        private MapData _defaultMap;
        
        public void FillDefaultMap(StartDesc desc)
        {
            FillDesc(desc, _defaultMap);
        }
                
        public void FillMap(StartDesc desc, int index)
        {
            // An index outside the inspector array throws rather than falling back to the default
            // map.
            FillDesc(desc, _maps[index]);
        }

        private void FillDesc(StartDesc desc, MapData map)
        {
            desc.heliHeight = map.heliHeight;
            desc.heliSpeed = map.heliSpeed;
            desc.mapBattleName = map.name;
            desc.zoneRadius = map.zoneRadius;
            desc.zoneSpawn = map.zoneSpawn;
            desc.zoneSpeed = map.zoneSpeed;
            desc.zoneUpSpeed = map.zoneUpSpeed;
            desc.zoneUpSpeedRadius = map.zoneUpSpeedRadius;
        }

        public void Initialize()
        {
            for (int i = 0; i < _maps.Length; i++)
            {
                MapData map = _maps[i];

                // Dictionary.Add throws if two maps share a name.
                _data.Add(map.name, map);

                // If several maps are flagged as default, the last one in the array wins.
                if (map.isDefaultMap)
                {
                    _defaultMap = map;
                }
            }
        }
    }
}
