/// <summary>
/// Card template as the rules and the client read it. dCard_Unit and dCard_Other each declare
/// these members themselves.
/// </summary>
public interface dCard
{
    int ID { get; }
    string Name { get; }
    int Cost { get; }
    费用修正类型 费用修正 { get; }
    卡牌稀有度 稀有度 { get; }
    卡牌类型 类型 { get; set; }
    种族枚举 种族 { get; }
    string 描述 { get; }
    string 图片精灵 { get; }
    float ICON偏移X { get; }
    float ICON偏移Y { get; }
    float ICON缩放比例 { get; }
    float 长条插画偏移X { get; }
    float 长条插画偏移Y { get; }
}
