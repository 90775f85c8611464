/*
 * An entity that stays broken until IsUnlocked holds for its player. The check runs at Init and
 * again on each level-up of that player. The repaired flag is saved under "r" and merged back on
 * load.
 */
using System;
using Mimenia.SDK.Entities;

namespace Mimenia.SDK
{
    /// <summary>
    /// A building that stays broken until the player's level reaches its unlock level.
    /// </summary>
    public class EntityRepairable : EntityBase
    {
        private bool isRepaired;

        /// <summary>
        /// It became repaired.
        /// </summary>
        public event Action OnRepaired;

        public bool IsRepaired
        {
            get { return isRepaired; }
            set
            {
                // OnRepaired fires only on a change from false to true; setting true twice fires
                // once, and setting false fires nothing.
                bool repairing = value && !isRepaired;
                isRepaired = value;
                if (repairing)
                    OnRepaired.Execute();
            }
        }

        protected override void Init()
        {
            base.Init();
            // Subscribes first, then checks at once, so an entity whose unlock level is already
            // reached starts repaired.
            Player.OnLevelUp += Repair;
            Repair(Player);
        }

        void Repair(Player _player)
        {
            // Ignores level-ups raised for any player other than this entity's own.
            if (_player == Player && IsUnlocked())
                IsRepaired = true;
        }

        public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
        {
            // Unsubscribes before the base teardown, so a destroyed entity no longer reacts to
            // level-ups.
            Player.OnLevelUp -= Repair;
            base.Destroy(_isClearing, _removeViewObject);
        }

        public override JsonObject Serialize()
        {
            var data = base.Serialize();
            data["r"] = isRepaired;
            return data;
        }

        public override void Deserialize(JsonObject data)
        {
            base.Deserialize(data);
            // OR keeps a repair made earlier, and a saved true sets the field directly, without
            // raising OnRepaired.
            isRepaired |= JSONHelper.Get(data, "r", false);
        }
    }
}
