/*
 * Describes a non-unit card as a protobuf-net contract implementing dCard. It holds core identity
 * and cost fields, extension fields for area, cell requirement and effect names, art offsets, and
 * float weights grouped under AI. Private fields back the version and draw-weight properties so
 * that both can start with initial values. 图片精灵 is computed from ID rather than stored.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

[ProtoContract]
[Serializable]
public class dCard_Other
    : dCard
{
    [ProtoMember(1)]
    [Category("__基础")]
    public int ID { get; set; }
    [ProtoMember(2)]
    [Category("__基础")]
    public string Name { get; set; }
    [ProtoMember(3)]
    [Category("__基础")]
    public int Cost { get; set; }
    [ProtoMember(4)]
    [Category("__基础")]
    public 费用修正类型 费用修正 { get; set; }
    [ProtoMember(7)]
    [Category("__基础")]
    public 卡牌稀有度 稀有度 { get; set; }
    [ProtoMember(8)]
    [Category("__基础")]
    public 卡牌类型 类型 { get; set; }
    [ProtoMember(9)]
    [Category("__基础")]
    public 种族枚举 种族 { get; set; }
    [ProtoMember(10)]
    [Category("__基础")]
    public string 描述 { get; set; }

    /// <summary>
    /// Serialized as tag 20 even though it is private. A new instance starts as "Alpha", and 版本号
    /// reads and writes this field directly.
    /// </summary>
    [ProtoMember(20)]
    string version = "Alpha";

    //第101开始写扩展的部分
    [ProtoMember(101)]
    [Category("_扩展")]
    public 区域类型 区域类型 { get; set; }
    [ProtoMember(102)]
    [Category("_扩展")]
    public 格子要求 格子要求 { get; set; }
    [ProtoMember(103)]
    [Category("_扩展")]
    public 影响范围 影响范围 { get; set; }
    [ProtoMember(104)]
    [Category("_扩展")]
    public bool 回合结束结算 { get; set; }

    /// <summary>
    /// 效应1 and 效应2 store effects as strings, not as nested 效应数据 objects.
    /// </summary>
    [ProtoMember(105)]
    [Category("_扩展")]
    public string 效应1 { get; set; }

    [ProtoMember(106)]
    [Category("_扩展")]
    public string 效应2 { get; set; }

    public string 图片精灵
    {
        // Not serialized. For example, ID 1203 gives the sprite key "1203".
        get { return ID.ToString(); }

    }
    [ProtoMember(131)]
    [Category("__资源")]
    public float 长条插画偏移X { get; set; }

    [ProtoMember(132)]
    [Category("__资源")]
    public float 长条插画偏移Y { get; set; }
    [ProtoMember(133)]
    [Category("__资源")]
    public float ICON偏移X { get; set; }

    [ProtoMember(134)]
    [Category("__资源")]
    public float ICON偏移Y { get; set; }
    [ProtoMember(135)]
    [Category("__资源")]
    public float ICON缩放比例 { get; set; }

    public string 版本号
    {
        get
        {
            return version;
        }
        set
        {
            version = value;
        }
    }

    /// <summary>
    /// IsRequired makes protobuf-net always write this value. Without it, a weight of 0 (the
    /// implicit default) would be skipped, and loading would restore the 1f initializer.
    /// </summary>
    [ProtoMember(21, IsRequired = true)]
    private float weight = 1f;//出卡概率倍率

    public float 抽卡概率倍率
    {
        get
        {
            return weight;
        }
        set
        {
            weight = value;
        }
    }
    /// <summary>
    /// Tags 205 to 217 are not in declaration order; 213 and 214 come before 211. Only the numbers
    /// themselves must remain unchanged.
    /// </summary>
    [ProtoMember(205)]
    [Category("AI")]
    public float __使用保底价值 { get; set; }
    [ProtoMember(206)]
    [Category("AI")]
    public float _基本价值 { get; set; }
    [ProtoMember(207)]
    [Category("AI")]
    public float 本格敌军价值 { get; set; }
    [ProtoMember(208)]
    [Category("AI")]
    public float 本格友军价值 { get; set; }
    [ProtoMember(209)]
    [Category("AI")]
    public float 横排敌军价值 { get; set; }
    [ProtoMember(210)]
    [Category("AI")]
    public float 横排友军价值 { get; set; }
    [ProtoMember(213)]
    [Category("AI")]
    public float 横排空格价值 { get; set; }
    [ProtoMember(214)]
    [Category("AI")]
    public float 竖列空格价值 { get; set; }
    [ProtoMember(211)]
    [Category("AI")]
    public float 全体敌军价值 { get; set; }
    [ProtoMember(212)]
    [Category("AI")]
    public float 全体友军价值 { get; set; }
    [ProtoMember(215)]
    [Category("AI")]
    public float 友军冰封数改变价值 { get; set; }//冰封相关
    [ProtoMember(216)]
    [Category("AI")]
    public float 敌军冰封数改变价值 { get; set; }//冰封相关
    [ProtoMember(217)]
    [Category("AI")]
    public float 冰封位置改变价值 { get; set; }
}
