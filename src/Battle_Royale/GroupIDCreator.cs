/*
 * Three ways of assigning group ids to characters, each also returning the fixed group id 100 for
 * grenades. The first counts upward from 2. The squad and zombie versions cycle an index through a
 * list of group ids and skip the self player's group when a condition on Boot.NetGame's
 * AlliesCount and Targets holds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle_Royale
{
    public class GroupIDCreatorAgainstEveryone : IGroupIDCreator
    {
        private const int GRENADE_GROUP_ID = 100;
        private int lastID = 1;

        /// <summary>
        /// Pre-increments, so the first id after Reset is 2, then 3, 4 and so on.
        /// </summary>
        public int GetID() {
            return lastID += 1;
        }
        public void Reset() {
            lastID = 1;
        }

        /// <summary>
        /// Ignores lastID and just returns the next integer after currentID.
        /// </summary>
        public int GetID(int currentID) {
            return currentID + 1;
        }

        public void SetLastID(int id) {
            lastID = id;
        }

        public int GetGrenadeID() {
            return GRENADE_GROUP_ID;
        }
    }
    public class GroupIDCreatorSquad : IGroupIDCreator
    {
        int _lastID;
        private const int GRENADE_GROUP_ID = 100;

        private List<int> ids = new List<int>();

        private int squads = 2;
        public GroupIDCreatorSquad(int countSquads)
        {
            squads = countSquads;
            Reset();
        }
        /// <summary>
        /// Advances a wrapping index into ids and returns the group there. With 2 squads, ids is
        /// [1, 2] and _lastID starts at 0, so calls return 2, 1, 2 and so on. If allies outnumber
        /// targets and the chosen group is the self player's, it recurses to the next group
        /// instead.
        /// </summary>
        public int GetID()
        {
            _lastID++;
            _lastID = CheckID(_lastID);
            var group = GetGroup(_lastID);

            if(Boot.NetGame.AlliesCount > Boot.NetGame.Targets && Boot.NetGame.SelfPlayer.Character.GroupID == group)
            {
                return GetID();
            }

            return group;
        }

        /// <summary>
        /// Treats currentID as an index, not a group id: it returns the group at the next index,
        /// wrapping to index 0 past the end.
        /// </summary>
        public int GetID(int currentID) {
            currentID ++;
            currentID = CheckID(currentID);
            return GetGroup(currentID);
        }

        /// <summary>
        /// Does nothing; this creator keeps its position only in _lastID.
        /// </summary>
        public void SetLastID(int lastID) {
            
        }

        public int GetGrenadeID() {
            return GRENADE_GROUP_ID;
        }

        private int GetGroup(int currentID)
        {
            return ids[currentID];
        }

        /// <summary>
        /// Wraps an index at or past the end of the list back to 0.
        /// </summary>
        private int CheckID(int id)
        {
            if(id >= ids.Count)
                id = 0;

            return id;
        }
        /// <summary>
        /// Rebuilds ids as 1 through squads and rewinds the index to 0.
        /// </summary>
        public void Reset()
        {
            _lastID = 0;
            ids.Clear();

            int id = 1;
            var countOfTypeSquad = squads;
            while (countOfTypeSquad-- > 0)
            {
                ids.Add(id++);
            }
        }
    }

    
    public class GroupIDCreatorZombi : IGroupIDCreator
    {
        int _lastID;
        private const int GRENADE_GROUP_ID = 100;

        private List<int> ids = new List<int>();

        private int squads = 2;
        public GroupIDCreatorZombi(int countSquads)
        {
            squads = countSquads;
            Reset();
        }

        public int GetID()
        {
            _lastID++;
            _lastID = CheckID(_lastID);
            var group = GetGroup(_lastID);

            // Unlike the squad version, this counts one extra ally and returns the group directly
            // when the self player or its character is missing.
            if (Boot.NetGame.AlliesCount + 1 > Boot.NetGame.Targets && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null && Boot.NetGame.SelfPlayer.Character.GroupID == group)
            {
                return GetID();
            }
            return group;
        }

        public void SetLastID(int lastID) {
            
        }

        public int GetGrenadeID() {
            return GRENADE_GROUP_ID;
        }


        private int GetGroup(int currentID)
        {
            return ids[currentID];
        }

        public int GetID(int currentID)
        {
            currentID++;
            currentID = CheckID(currentID);
            return GetGroup(currentID);
        }

        private int CheckID(int id)
        {
            if (id >= ids.Count)
                id = 0;

            return id;
        }

        public void Reset()
        {
            // Starts at index 0 or 1 at random, because integer Random.Range excludes the upper
            // bound. With 2 squads and ids [0, 1], the first GetID therefore returns group 1 or
            // wraps to group 0.
            _lastID = Random.Range(0, 2);
            ids.Clear();
            int id = 0;
            var countOfTypeSquad = squads;
            while (countOfTypeSquad-- > 0)
            {
                ids.Add(id++);

            }
        }
    }
}
