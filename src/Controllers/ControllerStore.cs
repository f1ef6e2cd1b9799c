using System.Collections.Generic;
using Dorletra.Application.Misc;
using Dorletra.Application.Utils;

namespace Dorletra.Application
{
    /// <summary>
    /// The ball and plate catalogue. Unlocked items and the selections are kept in Storage; 2001 is
    /// unlocked and selected at first.
    /// </summary>
    public class ControllerStore : Entities.Entity
    {
        protected List<Item> items = Catalogue();

        public ControllerStore()
            : base()
        {
        }

        /// <summary>
        /// Balls 2001 to 2024 and the effect balls that Character lists, plates 2001 to 2025.
        /// </summary>
        protected static List<Item> Catalogue()
        {
            List<Item> items = new List<Item>();
            for (int id = 2001; id <= 2025; id++)
            {
                items.Add(new Item(Item.Type.PLATE, id));
                if (id <= 2024)
                {
                    items.Add(new Item(Item.Type.BALL, id));
                }
            }
            foreach (int id in new int[] { 1005, 4001, 4002, 4003, 4004, 4009, 4010, 5001, 5002, 5004, 5008, 5011, 5012 })
            {
                items.Add(new Item(Item.Type.BALL, id));
            }
            return items;
        }

        public virtual bool IsUnLocked(Item.Type type, int id)
        {
            return id == 2001 || Storage.GetInt("values.store." + type + "." + id, 0) == 1;
        }

        public virtual int GetCurrentIndex(Item.Type type)
        {
            return Storage.GetInt("values.store." + type + ".select", 2001);
        }

        public virtual int GetRandomIndex(Item.Type type, bool unlocked)
        {
            return items.FindAll(item => item.type == type && (!unlocked || IsUnLocked(type, item.id))).Random().id;
        }

        /// <summary>
        /// Makes an unlocked item of the catalogue the selection. A locked one is refused.
        /// </summary>
        public virtual bool Select(Item.Type type, int id)
        {
            if (!items.Exists(item => item.type == type && item.id == id) || !IsUnLocked(type, id))
            {
                return false;
            }
            Storage.SetInt("values.store." + type + ".select", id);
            Storage.Save();
            return true;
        }

        /// <summary>
        /// True when the item is newly unlocked. Its popup shows, and closing it goes to FINISH.
        /// </summary>
        public virtual bool UnLock(Item.Type type, int id)
        {
            if (IsUnLocked(type, id))
            {
                return false;
            }
            Save(type, id);
            controller.popups.unlock.newBall.Show(type, delegate () { controller.ChangeState(Controller.State.FINISH); }, id);
            return true;
        }

        /// <summary>
        /// True when the ball is still locked and its popup is shown. Closing it unlocks the ball and
        /// goes to FINISH.
        /// </summary>
        public virtual bool ShowNewBallUnlock(int id)
        {
            if (IsUnLocked(Item.Type.BALL, id))
            {
                return false;
            }
            controller.popups.unlock.newBall.Show(Item.Type.BALL, delegate ()
            {
                Save(Item.Type.BALL, id);
                controller.ChangeState(Controller.State.FINISH);
            }, id);
            return true;
        }

        /// <summary>
        /// The plate of the next track follows the level: level 2 takes 2002, and so on round the
        /// plates.
        /// </summary>
        public virtual void UsePlateByLv(int level)
        {
            int id = 2001 + (level - 1) % 25;
            Storage.SetInt("values.store." + Item.Type.PLATE + ".select", id);
            Save(Item.Type.PLATE, id);
        }

        protected virtual void Save(Item.Type type, int id)
        {
            Storage.SetInt("values.store." + type + "." + id, 1);
            Storage.Save();
        }
    }
}
