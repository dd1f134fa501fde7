// Stand-in for PlayMaker's FsmStateAction: the base of the actions a state runs (OnEnter, OnUpdate until Finish, OnExit).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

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

        /// <summary>The GameObject of the FSM that runs this action.</summary>
        public GameObject Owner
        {
            get { return Fsm != null ? Fsm.GameObject : null; }
        }

        /// <summary>True once Finish was called since the state was last entered.</summary>
        public bool Finished { get; internal set; }

        public virtual void OnEnter() { }

        public virtual void OnUpdate() { }

        public virtual void OnExit() { }

        /// <summary>Stops the OnUpdate calls; when every action of the state is finished, the state raises FINISHED.</summary>
        public void Finish()
        {
            Finished = true;
        }

        /// <summary>
        /// A copy for another machine: the value boxes and owner choices it holds are copied too,
        /// through <paramref name="copies"/> so boxes shared by actions stay shared in the copy.
        /// </summary>
        internal FsmStateAction CopyFor(Fsm fsm, Dictionary<object, object> copies)
        {
            var copy = (FsmStateAction)MemberwiseClone();
            copy.Fsm = fsm;
            copy.Finished = false;
            for (Type type = GetType(); type != typeof(FsmStateAction); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(this);
                    object copied = CopyValue(value, copies);
                    if (!ReferenceEquals(copied, value))
                    {
                        field.SetValue(copy, copied);
                    }
                }
            }
            return copy;
        }

        private static object CopyValue(object value, Dictionary<object, object> copies)
        {
            if (value == null)
            {
                return null;
            }
            object copy;
            if (copies.TryGetValue(value, out copy))
            {
                return copy;
            }
            var variable = value as FsmVariable;
            var ownerDefault = value as FsmOwnerDefault;
            var array = value as Array;
            if (variable != null)
            {
                copy = variable.Copy();
            }
            else if (ownerDefault != null)
            {
                copy = new FsmOwnerDefault
                {
                    OwnerOption = ownerDefault.OwnerOption,
                    GameObject = (FsmGameObject)CopyValue(ownerDefault.GameObject, copies)
                };
            }
            else if (array != null && array.Rank == 1 && IsCopiedType(value.GetType().GetElementType()))
            {
                var copiedArray = (Array)array.Clone();
                for (int i = 0; i < copiedArray.Length; i++)
                {
                    copiedArray.SetValue(CopyValue(array.GetValue(i), copies), i);
                }
                copy = copiedArray;
            }
            else
            {
                return value;
            }
            copies[value] = copy;
            return copy;
        }

        private static bool IsCopiedType(Type type)
        {
            return typeof(FsmVariable).IsAssignableFrom(type) || type == typeof(FsmOwnerDefault);
        }
    }
}
