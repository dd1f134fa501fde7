// Stand-in for PlayMaker's FsmStateAction: the base of the actions a state runs (OnEnter, OnUpdate until Finish, OnExit).

namespace HutongGames.PlayMaker
{
    public class FsmStateAction
    {
        private string _name;

        /// <summary>The machine that runs this action; set when the action is added to a state.</summary>
        public Fsm Fsm { get; internal set; }

        /// <summary>The action's name, its class name unless set.</summary>
        public string Name
        {
            get { return _name ?? GetType().Name; }
            set { _name = value; }
        }


        /// <summary>True once Finish was called since the state was last entered.</summary>
        internal bool Finished { get; set; }

        public virtual void OnEnter() { }

        public virtual void OnUpdate() { }

        public virtual void OnExit() { }

        /// <summary>Stops the OnUpdate calls; when every action of the state is finished, the state raises FINISHED.</summary>
        public void Finish()
        {
            Finished = true;
        }
    }
}
