/*
 * Declares three attributes: BIMModelAttribute marks a class whose properties are checked per
 * Level when hasLevel is true, BIMPropertyAttribute gives a property its level mask, Full by
 * default, and BIMParameterAttribute marks a parameter property Optional by default or Required.
 */
using System;

namespace RALRITIA.Connection
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BIMModelAttribute : Attribute
    {
        /// <summary>
        /// true：表示解析时需要参考具体对象的Level来判断是否解析相应属性
        /// false表示所有属性必须存在
        /// </summary>
        public bool hasLevel { get; set; }

        public BIMModelAttribute()
            : base()
        {
            hasLevel = false;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BIMPropertyAttribute : Attribute
    {
        public BIMModelLevelMask level { get; set; }

        public BIMPropertyAttribute()
            : base()
        {
            level = BIMModelLevelMask.Full;
        }
    }


    [AttributeUsage(AttributeTargets.Property)]
    public class BIMParameterAttribute : Attribute
    {
        public BIMParameterType type { get; set; }

        public BIMParameterAttribute()
            : base()
        {
            type = BIMParameterType.Optional;
        }
    }
}
