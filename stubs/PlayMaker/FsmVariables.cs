// Stand-in for PlayMaker's FSM values (FsmGameObject, FsmInt, ...), owner choice (FsmOwnerDefault) and events (FsmEvent).
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>A value box that several actions can share.</summary>
    public abstract class FsmVariable
    {
    }

    public class FsmGameObject : FsmVariable
    {
        public FsmGameObject() { }
        public FsmGameObject(GameObject value) { Value = value; }
        public GameObject Value { get; set; }
        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject(value); }
    }

    public class FsmInt : FsmVariable
    {
        public FsmInt() { }
        public FsmInt(int value) { Value = value; }
        public int Value { get; set; }
        public static implicit operator FsmInt(int value) { return new FsmInt(value); }
    }

    public class FsmFloat : FsmVariable
    {
        public FsmFloat() { }
        public FsmFloat(float value) { Value = value; }
        public float Value { get; set; }
        public static implicit operator FsmFloat(float value) { return new FsmFloat(value); }
    }

    public class FsmBool : FsmVariable
    {
        public FsmBool() { }
        public FsmBool(bool value) { Value = value; }
        public bool Value { get; set; }
        public static implicit operator FsmBool(bool value) { return new FsmBool(value); }
    }

    public class FsmString : FsmVariable
    {
        public FsmString() { }
        public FsmString(string value) { Value = value; }
        public string Value { get; set; }
        public static implicit operator FsmString(string value) { return new FsmString(value); }
    }

    public class FsmVector3 : FsmVariable
    {
        public FsmVector3() { }
        public FsmVector3(Vector3 value) { Value = value; }
        public Vector3 Value { get; set; }
        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3(value); }
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    /// <summary>
    /// The object an action works on: the FSM's own GameObject (the default) or a given one.
    /// </summary>
    public class FsmOwnerDefault
    {
        public FsmOwnerDefault() { }

        public FsmOwnerDefault(GameObject gameObject)
        {
            OwnerOption = OwnerDefaultOption.SpecifyGameObject;
            GameObject = new FsmGameObject(gameObject);
        }

        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; }
    }

    public class FsmEvent
    {
        public FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
