/*
 * Checks that every message and contract class in the protocol and rules assemblies survives a
 * protobuf-net round trip. It also checks that some constructors and helpers fill the fields they
 * take. RoundTrip serializes to memory and reads the value back. The tests then compare chosen
 * fields, and in places defaults the constructor sets, against what was put in.
 */
using System;
using System.IO;
using System.Linq;
using ixlabex;
using ProtoBuf;
using Xunit;

/// <summary>P2 and P3: the message contracts and the protocol's helpers.</summary>
public class MessageTests
{
    /// <summary>
    /// Writes value to a memory stream and reads it back as T; the result is a separate object, so
    /// equal fields show the contract kept them.
    /// </summary>
    static T RoundTrip<T>(T value)
    {
        var ms = new MemoryStream();
        Serializer.Serialize(ms, value);
        // Rewinds the stream; without this, Deserialize would start at the end and return an empty
        // default object.
        ms.Position = 0;
        return Serializer.Deserialize<T>(ms);
    }

    [Fact]
    public void Every_message_contract_survives_a_protobuf_round_trip_and_the_server_to_server_ones_keep_their_values()
    {
        // Every class the protocol and the battle room send: the 消息_ classes, with or without a contract, and every contract.
        var contracts = new[] { typeof(MsgType).Assembly, typeof(战场状态).Assembly }.SelectMany(a => a.GetTypes())
            .Where(t => t.Name.StartsWith("消息_") || t.IsDefined(typeof(ProtoContractAttribute), false) && !t.IsGenericTypeDefinition && t.GetConstructor(Type.EmptyTypes) != null).ToList();
        // A lower bound on the count, so a reflection query that matched nothing cannot pass the
        // loop vacuously.
        Assert.True(contracts.Count > 80);
        foreach (var t in contracts)
        {
            var ms = new MemoryStream();
            // Each type is built with its parameterless constructor and round-tripped by runtime
            // type; IsType then demands the exact class back, not a base.
            Serializer.NonGeneric.Serialize(ms, Activator.CreateInstance(t));
            ms.Position = 0;
            Assert.IsType(t, Serializer.NonGeneric.Deserialize(t, ms));
        }

        var g2m = RoundTrip(new 消息_G2M匹配对手 { 玩家ID = 42, 玩家段位分数 = 512, 玩家名称 = "甲", 玩家令牌 = "t", 卡牌战斗力 = 300 });
        Assert.Equal(new object[] { 42ul, 512, "甲", "t", 300 }, new object[] { g2m.玩家ID, g2m.玩家段位分数, g2m.玩家名称, g2m.玩家令牌, g2m.卡牌战斗力 });
        var m2g = RoundTrip(new 消息_M2G匹配对手结果((int)M2G匹配对手结果.匹配成功, 1, 2, "127.0.0.1"));
        Assert.Equal(new object[] { (int)M2G匹配对手结果.匹配成功, 1ul, 2ul, "127.0.0.1" }, new object[] { m2g.结果, m2g.玩家ID1, m2g.玩家ID2, m2g.服务器IP });
        var reg = RoundTrip(new 消息_服务器注册(1, "127.0.0.1"));
        // The registration constructor is given only an id and an IP, yet 暗号 must come back equal
        // to ServerPublic.serverToken, so the constructor fills it itself.
        Assert.Equal(ServerPublic.serverToken, reg.暗号);
        var record = new 玩家存档数据();
        record.生成新手数据("乙", new[] { 1, 2, 2 });
        var back = RoundTrip(record);
        Assert.Equal("乙", back.名称);
        Assert.Equal(new[] { 1, 2, 2 }, back.套牌列表[0].Deck);
        Assert.Equal(record.上次恢复活力时间, back.上次恢复活力时间);
    }

    [Fact]
    public void A_fixed_deck_a_new_players_record_and_the_message_constructors_fill_what_they_name()
    {
        var fixedDeck = new 固定套牌 { 套牌名 = "新手" };
        var deck = new 套牌(fixedDeck);
        fixedDeck.玩家套牌配置[0] = 99;
        Assert.Equal(new[] { 2, 3, 4, 6, 7, 2, 3, 4, 6, 7, 5, 5 }, deck.Deck);
        // With those 12 cards 可用 is false, while the 20-card configuration on the next line makes
        // it true.
        Assert.False(deck.可用);
        Assert.True(new 套牌(new 固定套牌 { 玩家套牌配置 = Enumerable.Range(1, 20).ToArray() }).可用);

        var record = new 玩家存档数据();
        record.生成新手数据("丙", Enumerable.Range(1, 20).ToArray());
        Assert.Equal(ixlabex.Global.玩家初始活力值, record.活力);
        Assert.Equal(ixlabex.Global.玩家初始段位分数, record.段位分数);
        // Twenty distinct ids passed to 生成新手数据 give twenty owned cards and one usable deck.
        Assert.Equal(20, record.拥有卡牌.Count);
        Assert.True(record.套牌列表.Single().可用);

        var pack = new 消息_购买卡包("v2", 3, 100, 5);
        // The four constructor arguments land in order, and 是否免费购买 stays false.
        Assert.Equal(new object[] { "v2", 3, 100, 5, false }, new object[] { pack.卡包版本, pack.购买卡包索引, pack.卡包花费金币, pack.卡包花费钻石, pack.是否免费购买 });
        var notice = RoundTrip(new 消息_推送广播("维护公告", 30));
        Assert.Equal("维护公告", notice.Info);
        Assert.Equal(30, notice.间隔时间);
    }
}
