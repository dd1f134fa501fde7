// Stand-in for the FullInspector editor library: its inspector attributes and serialized ScriptableObject base.
using System;

namespace FullInspector
{
    public enum CommentType
    {
        None,
        Warning
    }

    // Serializer marker used as the type argument of BaseScriptableObject.
    public class FullSerializerSerializer
    {
    }

    // The engine's Resources loader fills the fields of the asset; the base adds nothing at run time.
    public class BaseScriptableObject<TSerializer> : UnityEngine.ScriptableObject
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class NotSerializedAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class ShowInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectorOrderAttribute : Attribute
    {
        public readonly double Order;

        public InspectorOrderAttribute(double order)
        {
            Order = order;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectorMarginAttribute : Attribute
    {
        public readonly int Margin;

        public InspectorMarginAttribute(int margin)
        {
            Margin = margin;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectorCommentAttribute : Attribute
    {
        public readonly CommentType Type;
        public readonly string Comment;

        public InspectorCommentAttribute(CommentType type, string comment)
        {
            Type = type;
            Comment = comment;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InspectorHidePrimaryAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectorShowIfAttribute : Attribute
    {
        public readonly string ConditionalMemberName;

        public InspectorShowIfAttribute(string conditionalMemberName)
        {
            ConditionalMemberName = conditionalMemberName;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectorHideIfAttribute : Attribute
    {
        public readonly string ConditionalMemberName;

        public InspectorHideIfAttribute(string conditionalMemberName)
        {
            ConditionalMemberName = conditionalMemberName;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectorHeaderAttribute : Attribute
    {
        public readonly string Header;

        public InspectorHeaderAttribute(string header)
        {
            Header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectorTooltipAttribute : Attribute
    {
        public readonly string Tooltip;

        public InspectorTooltipAttribute(string tooltip)
        {
            Tooltip = tooltip;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectorNameAttribute : Attribute
    {
        public readonly string DisplayName;

        public InspectorNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }
    }

    // A member may be listed under several categories.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true)]
    public class InspectorCategoryAttribute : Attribute
    {
        public readonly string Category;

        public InspectorCategoryAttribute(string category)
        {
            Category = category;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectorDividerAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InspectorIndentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InspectorCollapsedFoldoutAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InspectorRangeAttribute : Attribute
    {
        public readonly float Min;
        public readonly float Max;

        public InspectorRangeAttribute(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InspectorDisabledAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class InspectorButtonAttribute : Attribute
    {
    }
}
