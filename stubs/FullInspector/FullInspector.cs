// Stand-in for the FullInspector editor library: its inspector attributes (no editor here: they only mark members) and serialized ScriptableObject base.
using System;

namespace FullInspector
{
    public enum CommentType { None, Warning }

    /// <summary>Serializer marker used as the type argument of BaseScriptableObject.</summary>
    public class FullSerializerSerializer { }

    /// <summary>The engine's Resources loader fills the asset's fields; the base adds nothing at run time.</summary>
    public class BaseScriptableObject<TSerializer> : UnityEngine.ScriptableObject { }

    public class NotSerializedAttribute : Attribute { }
    public class ShowInInspectorAttribute : Attribute { }
    public class InspectorHidePrimaryAttribute : Attribute { }
    public class InspectorDividerAttribute : Attribute { }
    public class InspectorIndentAttribute : Attribute { }
    public class InspectorCollapsedFoldoutAttribute : Attribute { }
    public class InspectorDisabledAttribute : Attribute { }
    public class InspectorButtonAttribute : Attribute { }
    public class InspectorOrderAttribute : Attribute { public InspectorOrderAttribute(double order) { } }
    public class InspectorMarginAttribute : Attribute { public InspectorMarginAttribute(int margin) { } }
    public class InspectorCommentAttribute : Attribute { public InspectorCommentAttribute(CommentType type, string comment) { } }
    public class InspectorShowIfAttribute : Attribute { public InspectorShowIfAttribute(string memberName) { } }
    public class InspectorHideIfAttribute : Attribute { public InspectorHideIfAttribute(string memberName) { } }
    public class InspectorHeaderAttribute : Attribute { public InspectorHeaderAttribute(string header) { } }
    public class InspectorTooltipAttribute : Attribute { public InspectorTooltipAttribute(string tooltip) { } }
    public class InspectorNameAttribute : Attribute { public InspectorNameAttribute(string name) { } }
    public class InspectorRangeAttribute : Attribute { public InspectorRangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorCategoryAttribute : Attribute { public InspectorCategoryAttribute(string category) { } }
}
