namespace Dorletra.Application.Misc
{
    /// <summary>
    /// A goal for one run: reach target in the counted value to earn reward.
    /// </summary>
    public class Mission
    {
        public enum State { NORMAL, COMPLETE }

        public enum Type { SCORE, CURRENCY, JUMP, BOOST }

        public Type type;

        public int target;

        public int reward;

        public int progress;

        public State state;

        public Mission(Type type, int target, int reward)
        {
            this.type = type;
            this.target = target;
            this.reward = reward;
        }
    }
}
