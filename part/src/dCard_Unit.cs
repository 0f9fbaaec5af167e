/*
 * Describes a unit card as a protobuf-net contract implementing dCard, reusing the base and art
 * tag numbers of dCard_Other. Its attack and health live in a nested UnitData stored at tag 101.
 * The 攻击 and 生命 properties are unserialized proxies that create that object on first access. The
 * class also holds a bound trigger effect, an int 自带BUFF, AI weights, and the same private version
 * and draw-weight backing fields.
 */
using ProtoBuf;
using System.ComponentModel;

[ProtoContract]
public class dCard_Unit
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

    /// <summary>
    /// There is no ProtoMember here; the value travels inside 数据. Even a read creates an empty
    /// UnitData when 数据 is null, so inspecting a card in an editor can turn a null 数据 into a
    /// default object.
    /// </summary>
    [Category("_数据")]
    public int 攻击
    {
        get
        {
            if (数据 == null)
            {
                数据 = new UnitData();
            }
            return 数据.攻击;
        }
        set
        {
            if (数据 == null)
            {
                数据 = new UnitData();
            }
            数据.攻击 = value;
        }
    }

    /// <summary>
    /// Uses the same lazy pattern as 攻击 and shares one UnitData, so setting 攻击 and then 生命 on a
    /// fresh card fills a single object.
    /// </summary>
    [Category("_数据")]
    public int 生命
    {
        get
        {
            if (数据 == null)
            {
                数据 = new UnitData();
            }
            return 数据.生命;
        }
        set
        {
            if (数据 == null)
            {
                数据 = new UnitData();
            }
            数据.生命 = value;
        }
    }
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

    [ProtoMember(20)]
    string version = "Alpha";
    //第101开始写扩展的部分
    [ProtoMember(101)]
    [Category("_数据")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public UnitData 数据 { get; set; }
    [ProtoMember(102)]
    [Category("_数据")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public 绑定触发效果 绑定触发效应 { get; set; }
    [ProtoMember(103)]
    [Category("_数据")]
    public int 自带BUFF { get; set; }

    /// <summary>
    /// Computed from ID and not serialized, as in dCard_Other.
    /// </summary>
    public string 图片精灵
    {
        get { return ID.ToString(); }
    }
    [ProtoMember(123)]
    [Category("__资源")]
    public float 战场卡牌中偏移X { get; set; }

    [ProtoMember(124)]
    [Category("__资源")]
    public float 战场卡牌中偏移Y { get; set; }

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

    /// <summary>
    /// AI weights use tags 105 to 116, which fall between the 101–103 data tags and the 123–135 art
    /// tags. Every tag must stay unique within this class.
    /// </summary>
    [ProtoMember(105)]
    [Category("AI")]
    public float 单位使用保底价值 { get; set; }
    [ProtoMember(106)]
    [Category("AI")]
    public float 单位进场价值 { get; set; }
    [ProtoMember(107)]
    [Category("AI")]
    public float 单位每回合价值 { get; set; }
    [ProtoMember(108)]
    [Category("AI")]
    public float 进场_核算对面单位价值 { get; set; }
    [ProtoMember(109)]
    [Category("AI")]
    public float 进场_核算同列敌军价值 { get; set; }
    [ProtoMember(110)]
    [Category("AI")]
    public float 进场_核算同列友军价值 { get; set; }
    [ProtoMember(111)]
    [Category("AI")]
    public float 进场_同列敌军增加价值 { get; set; }
    [ProtoMember(112)]
    [Category("AI")]
    public float 进场_每其他友军增加价值 { get; set; }
    [ProtoMember(113)]
    [Category("AI")]
    public float 前排增加价值 { get; set; }
    [ProtoMember(114)]
    [Category("AI")]
    public float 后排增加价值 { get; set; }
    [ProtoMember(115)]
    [Category("AI")]
    public float 相邻友军增加价值 { get; set; }
    [ProtoMember(116)]
    [Category("AI")]
    public float 冰封位置改变价值 { get; set; }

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
    /// IsRequired keeps an explicit 0 weight in the serialized data, so it does not revert to the
    /// 1f initializer on load.
    /// </summary>
    [ProtoMember(21, IsRequired = true)]
    private float weight = 1f;//卡池概率倍率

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
}
