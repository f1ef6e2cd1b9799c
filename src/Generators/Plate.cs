/*
 * Builds the track one plate per Create call and moves position forward along z. Plates come in
 * runs of random length. The first plate of a run carries the colliders for the whole run and may
 * get a boost and coins; the last gets a trampoline, then a gap follows. Reset must come before a
 * new track, because it zeroes the run counters and clears the finish flag that State checks.
 */
using UnityEngine;

namespace Dorletra.Application.Generators
{
    /// <summary>
    /// Lays the track: runs of plates, each ending in a trampoline and a gap, with boosts and
    /// coins on some runs and decorations beside the track. In NORMAL mode the finish plate comes
    /// at the level distance, and the track ends there.
    /// </summary>
    public class Plate : Components
    {
        /// <summary>
        /// The length of one plate, as Entities.Plate.EnableColliders counts it.
        /// </summary>
        public const float Length = 15.63f;

        [Header("Plate settings")]
        public int runMin;

        public int runMax;

        public float gap;

        public double speed;

        public double boostChance;

        public double coinChance;

        public float coinSpacing;

        public int finishLength;

        protected int index;

        protected int size;

        /// <summary>
        /// Plates still to lay in the current run; 0 means the next Create starts a new run.
        /// </summary>
        protected int count;

        protected bool finish;

        public Plate()
            : base()
        {
        }

        public override void Reset()
        {
            base.Reset();
            controller.elements.Clear();
            // With index at 0, the first run after Reset gets index 1.
            index = 0;
            count = 0;
            finish = false;
        }

        public override bool State()
        {
            return !finish && base.State();
        }

        public override void Create()
        {
            if (!State())
            {
                return;
            }

            // The finish check happens only between runs, so a run that has started is always
            // completed and the finish plate can land past levelDistance.
            if (count == 0)
            {
                if (controller.counter.gameType == Counter.GameType.NORMAL && position.z >= controller.counter.values.levelDistance)
                {
                    CreateFinish();
                    return;
                }
                index++;
                // With runMin 3 and runMax 5, size is 3, 4 or 5.
                size = Math.Random(runMin, runMax + 1);
                count = size;
            }

            Entities.Plate plate = controller.elements.plate.Create() as Entities.Plate;
            plate.SetPosition(position.x, position.y, position.z);
            plate.SetIndex(index);
            plate.SetSpeed(speed);

            if (count == size)
            {
                // Only the first plate of a run gets colliders, sized for the whole run, so a run
                // of 3 covers 3 * 15.63 = 46.89 along z.
                plate.EnableColliders(size);
                if (Math.Probably(boostChance))
                {
                    plate.boost.Create(true);
                }
                if (Math.Probably(coinChance))
                {
                    CreateCoins(size * Length);
                }
            }
            else
            {
                plate.DisableColliders();
            }

            CreateDecorations();

            position.z += Length;
            count--;

            if (count == 0)
            {
                plate.trampoline.Create(true);
                position.z += gap;
            }
        }

        protected virtual void CreateCoins(float length)
        {
            // Coins sit at least one spacing from each end: a length of 46.89 with spacing 5 puts
            // them at 5, 10, ..., 40, eight in all.
            for (float z = coinSpacing; z < length - coinSpacing; z += coinSpacing)
            {
                Node coin = controller.elements.coin.Create();
                coin.SetParent(controller.environment.parent);
                coin.SetPosition(position.x, position.y + 1.0, position.z + z);
            }
        }

        /// <summary>
        /// One decoration of the track's build on each side of the plate, and with the Christmas
        /// track a gift beside it.
        /// </summary>
        protected virtual void CreateDecorations()
        {
            Elements elements = controller.elements;
            Pool pool = new Pool[] { elements.decoration1, elements.decoration2, elements.decoration3, elements.decoration4, elements.decoration5, elements.decoration6, elements.decoration7 }[controller.counter.values.buildIndex - 1];

            for (int side = -1; side <= 1; side += 2)
            {
                // side is -1 and then 1, which gives an x between 8 and 20 on each side and a z
                // anywhere along this plate.
                pool.Create().SetPosition(side * Math.Random(8.0, 20.0), position.y, position.z + Math.Random(0.0, Length));
                if (controller.isChr && Math.Probably(50.0))
                {
                    elements.chrGift.Create().SetPosition(side * Math.Random(4.0, 6.0), position.y, position.z + Math.Random(0.0, Length));
                }
            }
        }

        protected virtual void CreateFinish()
        {
            Entities.FinishPlate plate = controller.elements.finishPlate.Create() as Entities.FinishPlate;
            plate.SetPosition(position.x, position.y, position.z);
            // The finish plate carries on the run numbering and gets colliders for finishLength
            // plates; setting finish then makes State false, so later Create calls lay nothing.
            plate.SetIndex(index + 1);
            plate.EnableColliders(finishLength);
            position.z += finishLength * Length;
            finish = true;
        }
    }
}
