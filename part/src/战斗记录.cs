using System.Collections.Generic;
using ixlabex;
using ProtoBuf;


/// <summary>
/// Field numbers 1-6 are the wire format; renumbering breaks replay of saved rounds.
/// </summary>
[ProtoContract]
public class 回合部署记录
{
    [ProtoMember(1)]
    public int 回合数;
    [ProtoMember(2)]
    public int 种子;

    [ProtoMember(3)]
    public List<卡牌使用方案> 玩家1卡使用;
    [ProtoMember(4)]
    public List<卡牌使用方案> 玩家2卡使用;

    /// <summary>
    /// Vect comes from ixlabex and must itself be serializable by protobuf-net.
    /// </summary>
    [ProtoMember(5)]
    public Vect 玩家1烧卡;
    [ProtoMember(6)]
    public Vect 玩家2烧卡;
}

public class 战斗记录
{

}
