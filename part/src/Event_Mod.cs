/*
 * Defines two protobuf-net contracts for an editable effect event. EventMod carries a name, text,
 * a one-shot flag, a trigger timing, a settlement order and a 效应条件, and owns two nested 效应数据
 * objects. 效应数据 describes one effect's kind, range, side, usage mode and numeric 参数, along with
 * its timing and visual settings. Both classes are also [Serializable]. The Category and
 * TypeConverter attributes only shape how a PropertyGrid-style editor groups and expands the
 * properties.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

[ProtoContract]
    [Serializable]
    public class EventMod
    {
        [ProtoMember(1)]
        public string 名称 { get; set; }
        [ProtoMember(2)]
        public string 说明文本 { get; set; }

        /// <summary>
        /// Tag 9 sits here, but the tag number alone identifies the field on the wire. Tags, not
        /// declaration order, must stay stable for saved data to load.
        /// </summary>
        [ProtoMember(9)]
        public int 说明参数 { get; set; }

        [ProtoMember(3)]
        public bool 一次性 { get; set; }
        [ProtoMember(4)]
        public 单位异能触发时机 触发时机 { get; set; }
        [ProtoMember(5)]
        public int 结算顺序 { get; set; }
        [ProtoMember(6)]
        public 效应条件 条件 { get; set; }
        /// <summary>
        /// ExpandableObjectConverter lets an editor grid open the nested 效应数据 in place instead of
        /// showing it as a single text value.
        /// </summary>
        [ProtoMember(7)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public 效应数据 符合条件效应 { get; set; }
        [ProtoMember(8)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public 效应数据 不符条件效应 { get; set; }
    }

    [ProtoContract]
    [Serializable]
    public class 效应数据
    {
        [ProtoMember(1)]
        [Category("__基础")]
        public 效应类型 效果 { get; set; }
        [ProtoMember(2)]
        [Category("__基础")]
        public 效应范围 范围 { get; set; }
        [ProtoMember(3)]
        [Category("__基础")]
        public 影响阵营 阵营 { get; set; }
        [ProtoMember(4)]
        [Category("__基础")]
        public 范围使用方式 方式 { get; set; }
        [ProtoMember(5)]
        [Category("__基础")]
        public 效果数据 数据类型 { get; set; }
        [ProtoMember(6)]
        [Category("__基础")]
        public int 参数 { get; set; }



        [ProtoMember(20)]
        [Category("_表现")]
        public 攻击动作枚举 攻击动作 { get; set; }

        [ProtoMember(16)]
        [Category("_表现")]
        public float 动作延迟 { get; set; }
        [ProtoMember(8)]
        [Category("_表现")]
        public string 触发特效ID { get; set; }
        [ProtoMember(9)]
        [Category("_表现")]
        public string 目标特效ID { get; set; }
        [ProtoMember(10)]
        [Category("_表现")]
        public float 效应时长 { get; set; }
        [ProtoMember(11)]
        [Category("_表现")]
        public float 结算点延迟 { get; set; }
        [ProtoMember(12)]
        [Category("_表现")]
        public float 结算点间隔延迟 { get; set; }
        [ProtoMember(13)]
        [Category("_表现")]
        public float 位置推进间隔延迟 { get; set; }
        [ProtoMember(15)]
        [Category("_表现")]

        public float 目标特效延迟 { get; set; }
        [ProtoMember(17)]
        [Category("_表现")]
        public 特效播放方式枚举 特效播放方式 { get; set; }
        /// <summary>
        /// These two flags carry the late tags 18 and 19 but are grouped under __基础 with the core
        /// fields rather than with the 表现 settings.
        /// </summary>
        [ProtoMember(18)]
        [Category("__基础")]
        public bool 无触发提示 { get; set; }
        [ProtoMember(19)]
        [Category("__基础")]
        public bool 无效果时也播放特效 { get; set; }
    }
