/*
 * Defines the protobuf-net message contracts for decks, shop orders, tournaments and expedition
 * levels, a set of static settings, and LinkInClient, which moves these messages over a TCP socket
 * as length-prefixed frames. Each frame has three parts: a 16-bit length that counts the 2 type
 * bytes plus the payload, a 16-bit MsgType, and the serialized payload. SendMsg serializes an
 * object into a frame, queues it and calls FlushMsg, which writes queued frames until the socket
 * stops taking bytes. RecMsg calls RecvData, which assembles whole frames from the available bytes
 * into a receive queue, and then returns one frame per call. Partial progress is kept in each
 * Msg's dataBytes and in curRecvMsg, so a single frame can span several calls.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ixlabex
{
	/// <summary>
	/// Protobuf-net identifies each member by its ProtoMember number, not by its name or
	/// declaration order. Renumbering a member in any contract here breaks reading by the other
	/// side and breaks data already serialized under the old numbers.
	/// </summary>
	[ProtoContract]
	public class 套牌
	{
		/// <summary>
		/// new List&lt;int&gt; copies the entries, so later changes to 初始套牌.玩家套牌配置 don't reach this
		/// deck. 可用 is true only for exactly 20 entries: 20 gives true, while 19 or 21 give false.
		/// Race1Num is set to the entry count, so every entry is counted under 种族1 = 0.
		/// </summary>
		public 套牌(固定套牌 初始套牌)
		{
			this.名称 = 初始套牌.套牌名;
			this.Deck = new List<int>(初始套牌.玩家套牌配置);
			this.可用 = (this.Deck.Count == 20);
			this.种族1 = 0;
			this.战斗力 = 300;
			this.Race1Num = this.Deck.Count;
		}
		/// <summary>
		/// Protobuf-net uses this constructor when it creates the object for deserialization. Field
		/// initializers still run, so 名称 keeps "新手卡组" and Deck is an empty list unless the incoming
		/// data supplies them.
		/// </summary>
		public 套牌()
		{
		}
		[ProtoMember(1)]
		public string 名称 = "新手卡组";
		[ProtoMember(2)]
		public List<int> Deck = new List<int>();
		[ProtoMember(3)]
		public bool 可用;
		[ProtoMember(4)]
		public int 种族1;
		[ProtoMember(5)]
		public int 种族2;
		[ProtoMember(6)]
		public int Race1Num;
		[ProtoMember(7)]
		public int Race2Num;
		[ProtoMember(8)]
		public int 战斗力;
	}
	[ProtoContract]
	public class 消息_GM账号登录
	{
		[ProtoMember(1)]
		public string 账号;
		[ProtoMember(2)]
		public string 密码;
	}
	[ProtoContract]
	public class 商品信息
	{
		[ProtoMember(1)]
		public string ProductID;
		[ProtoMember(2)]
		public string ProductName;
		[ProtoMember(3)]
		public string BgName;
		[ProtoMember(4)]
		public string IconName;
		[ProtoMember(5)]
		public string DescText;
		[ProtoMember(6)]
		public int Price;
		[ProtoMember(7)]
		public int Diamond;
		[ProtoMember(8)]
		public int UnlockPackIndex;
		[ProtoMember(9)]
		public int UnlockPackNum;
		[ProtoMember(10)]
		public string DiscountIcon;
	}
	[ProtoContract]
	public class 消息_IOS请求订单发货
	{
		[ProtoMember(1)]
		public string 订单编号;
		[ProtoMember(2)]
		public string 支付凭证;
	}
	[ProtoContract]
	public class 订单信息
	{
		[ProtoMember(1)]
		public string 订单编号;
		[ProtoMember(2)]
		public string 商品标识;
		[ProtoMember(3)]
		public string 商品名称;
		[ProtoMember(4)]
		public int 价格数量;
		[ProtoMember(5)]
		public string 渠道名称;
		[ProtoMember(6)]
		public string IOS商品标识;
		[ProtoMember(7)]
		public string 额外信息;
	}
	[ProtoContract]
	public class 消息_购买商品
	{
		[ProtoMember(1)]
		public string 商品标识;
		[ProtoMember(2)]
		public string 渠道名称;
		[ProtoMember(3)]
		public string 额外数据;
	}
	[Serializable][ProtoContract]
	public class 赛事奖励
	{
		[ProtoMember(1)]
		public int 最低名次;
		/// <summary>
		/// This member is declared second but carries tag 8; only the number decides how it is
		/// encoded.
		/// </summary>
		[ProtoMember(8)]
		public int 最低名次百分比;
		[ProtoMember(2)]
		public int 金钱;
		[ProtoMember(3)]
		public int 水晶;
		[ProtoMember(4)]
		public List<int> 固定卡牌;
		[ProtoMember(5)]
		public List<int> 随机史诗卡牌;
		[ProtoMember(6)]
		public List<int> 随机传说卡牌;
		[ProtoMember(7)]
		public string 名次等级说明;
	}
	[ProtoContract]
	public class 玩家赛事记录
	{
		/// <summary>
		/// Tags 99–108 and 1–7 share this contract, so a new member needs a number outside both
		/// ranges.
		/// </summary>
		[ProtoMember(99)]
		public ulong uid;
		[ProtoMember(100)]
		public int 赛事ID;
		[ProtoMember(101)]
		public int 获胜场次;
		[ProtoMember(102)]
		public int 失败场次;
		[ProtoMember(103)]
		public int 参赛年份;
		[ProtoMember(104)]
		public int 参赛月份;
		[ProtoMember(105)]
		public int 参赛日期;
		[ProtoMember(106)]
		public int 状态;
		[ProtoMember(107)]
		public int 名次;
		[ProtoMember(108)]
		public string 名次等级说明;
		[ProtoMember(1)]
		public int 水晶;
		[ProtoMember(2)]
		public int 金钱;
		[ProtoMember(3)]
		public int 卡牌1;
		[ProtoMember(4)]
		public int 卡牌2;
		[ProtoMember(5)]
		public int 卡牌3;
		[ProtoMember(6)]
		public int 卡牌4;
		[ProtoMember(7)]
		public int 卡牌5;
	}
	[Serializable][ProtoContract]
	public class 赛事
	{
		[ProtoMember(10)]
		public int 编号;
		[ProtoMember(30)]
		public string 名称;
		[ProtoMember(40)]
		public string 提示;
		[ProtoMember(50)]
		public string 背景大图名称;
		[ProtoMember(60)]
		public string 赛事规则说明;
		[ProtoMember(61)]
		public int 种族限制;
		[ProtoMember(70)]
		public int 开放周期;
		[ProtoMember(80)]
		public int 开放起始小时;
		[ProtoMember(90)]
		public int 开放起始分钟;
		[ProtoMember(100)]
		public int 开放结束小时;
		[ProtoMember(110)]
		public int 开放结束分钟;
		[ProtoMember(120)]
		public int 淘汰失败次数;
		[ProtoMember(121)]
		public int 赛事类型;
		[ProtoMember(1000)]
		public List<赛事奖励> 名次奖励;
		[ProtoMember(1001)]
		public string 奖励说明;
	}
	[ProtoContract]
	public class 消息_下发所有赛事数据
	{
		[ProtoMember(1)]
		public List<赛事> 所有赛事;
		[ProtoMember(2)]
		public List<玩家赛事记录> 玩家所有赛事记录;
	}
	[ProtoContract]
	public class 消息_查询赛事前三名奖励结果
	{
		[ProtoMember(1)]
		public int 查询结果;
		[ProtoMember(2)]
		public int 赛事编号;
		[ProtoMember(3)]
		public List<string> 前三名玩家名字列表 = new List<string>();
		[ProtoMember(4)]
		public List<int> 前三名玩家胜场数 = new List<int>();
	}
	[ProtoContract]
	public class 消息_查询赛事排行榜结果
	{
		[ProtoMember(1)]
		public int 查询结果;
		[ProtoMember(2)]
		public int 赛事编号;
		[ProtoMember(5)]
		public int 胜场数;
		[ProtoMember(3)]
		public List<string> 玩家名字列表 = new List<string>();
		[ProtoMember(4)]
		public List<int> 玩家胜场数 = new List<int>();
	}
	[ProtoContract]
	public class 玩家赛事奖励
	{
		[ProtoMember(1)]
		public int 赛事编号;
		[ProtoMember(2)]
		public string 赛事名称;
		[ProtoMember(3)]
		public DateTime 赛事日期;
		[ProtoMember(4)]
		public string 名次等级说明;
		[ProtoMember(5)]
		public int 金钱;
		[ProtoMember(6)]
		public int 卡牌编号1;
		[ProtoMember(7)]
		public int 卡牌编号2;
	}
	[ProtoContract]
	public class 消息_获得赛事奖励
	{
		[ProtoMember(1)]
		public 赛事奖励发放类型 发放类型;
		[ProtoMember(2)]
		public List<玩家赛事奖励> 所有奖励 = new List<玩家赛事奖励>();
	}
	[ProtoContract]
	public class 消息_赛事匹配对手
	{
		[ProtoMember(1)]
		public int 赛事编号;
		[ProtoMember(2)]
		public ulong 玩家ID;
		[ProtoMember(3)]
		public int 匹配参数;
		[ProtoMember(4)]
		public string 玩家名称;
	}
	[ProtoContract]
	public class 消息_赛事匹配对手结果
	{
		[ProtoMember(1)]
		public ulong 玩家ID1;
		[ProtoMember(2)]
		public ulong 玩家ID2;
		[ProtoMember(3)]
		public string 服务器IP;
		[ProtoMember(4)]
		public int 服务器端口;
		[ProtoMember(5)]
		public int 结果;
		[ProtoMember(6)]
		public 赛事 赛事信息;
	}
	[Serializable][ProtoContract]
	public class 活动特殊关卡
	{
		[ProtoMember(1)]
		public int 编号;
		[ProtoMember(11)]
		public int 挑战需完成的关卡数量;
		[ProtoMember(3)]
		public string 名称 = "";
		[ProtoMember(4)]
		public string 图标名称 = "";
		[ProtoMember(20)]
		public int 所属关卡库编号;
		[ProtoMember(7)]
		public List<int> 关卡显示敌方卡牌编号;
		[ProtoMember(21)]
		public int 关卡图标显示卡牌编号;
		[ProtoMember(8)]
		public List<int> 出场敌方卡牌编号;
		[ProtoMember(9)]
		public List<战场初始单位> 开场敌方单位;
		/// <summary>
		/// A const has no ProtoMember and is not part of the serialized message.
		/// </summary>
		public const int 开场卡牌最大数量 = 9;
		[ProtoMember(10)]
		public int 奖励数量;
		[ProtoMember(18)]
		public 奖励类型 关卡奖励类型;
		[ProtoMember(12)]
		public float 坐标X;
		[ProtoMember(13)]
		public float 坐标Y;
		[ProtoMember(14)]
		public bool 是否随机抓牌;
		[ProtoMember(15)]
		public string imageFlag;
		[ProtoMember(16)]
		public string imageBoss;
		/// <summary>
		/// This replaces the "" set by the field initializer, so a new instance has 图标名称 =
		/// "warmap_map0_boss" until deserialized data overwrites it.
		/// </summary>
		public 活动特殊关卡()
		{

			this.图标名称 = "warmap_map0_boss";
		}
	}
	[Serializable][ProtoContract]
	public class 远征星海
	{
		[ProtoMember(1)]
		public Dictionary<int, List<int>> 活动关卡列表 = new Dictionary<int, List<int>>();
		[ProtoMember(2)]
		public Dictionary<int, List<活动特殊关卡>> 关卡库 = new Dictionary<int, List<活动特殊关卡>>();
		[ProtoMember(3)]
		public int Num;
	}
	[Serializable][ProtoContract]
	public class 星海地图
	{
		[ProtoMember(1)]
		public int 编号;
		[ProtoMember(2)]
		public string 名称;
		[ProtoMember(3)]
		public string 背景图精灵名;
		[ProtoMember(4)]
		public List<星海关卡> 星海关卡列表 = new List<星海关卡>();
	}
	[Serializable][ProtoContract]
	public class 星海关卡
	{
		[ProtoMember(1)]
		public int 编号;
		[ProtoMember(2)]
		public float 坐标X;
		[ProtoMember(3)]
		public float 坐标Y;
		[ProtoMember(4)]
		public bool isLock;
		[ProtoMember(5)]
		public bool isPlayUnlockEffect;
		[ProtoMember(6)]
		public int 挑战需完成的关卡数;
	}
	/// <summary>
	/// Most values here are static fields and can be reassigned while running; the two const
	/// members are fixed at compile time and copied into the code that reads them.
	/// </summary>
	public class Global
	{
		public static int 游戏大版本号 = 0;
		public static int 游戏中版本号 = 5;
		public static int 游戏小版本号 = 0;
		public static int GATE_SERVER_PORT = 8889;
		public static int MATCH_SERVER_PORT = 9998;
		public static int GM管理端口 = 9997;
		public static int 搜索对手倒计时 = 60;
		public static int 赛事搜索对手倒计时 = 90;
		public static uint 玩家初始活力值 = 24u;
		public static uint 玩家活力值上限 = 50u;
		public static int 玩家活力恢复时间间隔 = 120;
		public static int 玩家每次可购买活力点数量 = 10;
		public static int 玩家每次购买活力点的价格 = 50;
		public static int 玩家每日可购买活力点的次数 = 3;
		public const int 服务器定时报告状态间隔 = 10;
		public const int 服务器定时刷新游戏配置 = 60;
		public static int 玩家初始段位分数 = 500;
		public static int 玩家PVP战斗力下限 = 500;
	}
	/// <summary>
	/// For outgoing frames, data holds the whole frame including the header. For incoming frames,
	/// it holds only the payload, and type is taken from the header. dataBytes counts how much of
	/// data has been sent or received so far, which lets a frame resume after a partial socket
	/// call.
	/// </summary>
	public class Msg
	{
		public MsgType type;
		public byte[] data;
		public int dataBytes;
	}
	public class LinkInClient : IDisposable
	{
		/// <summary>
		/// A null socket is allowed here and makes SendMsg return at once. Non-blocking mode keeps
		/// Send and Receive from stalling the caller, and NoDelay sends small frames without
		/// waiting to coalesce them.
		/// </summary>
		public LinkInClient(System.Net.Sockets.Socket socket)
		{
			this.isValid = true;
			this.baseSocket = socket;
			if (this.baseSocket != null)
			{
				this.baseSocket.Blocking = false;
				this.baseSocket.NoDelay = true;
			}
			this.ms = new System.IO.MemoryStream();
		}
		/// <summary>
		/// The new socket is left in blocking mode, unlike in the other constructor; SetSocket
		/// switches a replacement socket to non-blocking.
		/// </summary>
		public LinkInClient(System.Net.Sockets.AddressFamily interNetwork, System.Net.Sockets.SocketType stream, System.Net.Sockets.ProtocolType tcp)
		{
			this.isValid = true;
			this.baseSocket = new System.Net.Sockets.Socket(interNetwork, stream, tcp);
			this.baseSocket.NoDelay = true;
			this.ms = new System.IO.MemoryStream();
		}
		private void PushMsg(byte[] v)
		{
			Msg item = new Msg
			{
				data = v
			};
			this.queueSendMsgs.Enqueue(item);
		}
		/// <summary>
		/// Example: a 10-byte payload gives a 14-byte array. Its first two bytes hold 12 (payload
		/// plus type) and the next two hold the type, both in the machine byte order used by
		/// BitConverter. The length is cast to ushort, so the field holds payloads of at most 65533
		/// bytes. Any exception, including a failed serialization, drops the message without
		/// notice.
		/// </summary>
		public void SendMsg<T>(MsgType type, T OBJ)
		{
			if (this.baseSocket == null)
			{
				return;
			}
			try
			{
				lock (this.queueSendMsgs)
				{
					// ms is one reusable stream shared by every send, so it is reset and filled
					// only while the send-queue lock is held.
					this.ms.Position = 0L;
					this.ms.SetLength(0L);
					Serializer.Serialize<T>(this.ms, OBJ);
					byte[] array = new byte[(int)(4L + this.ms.Length)];
					Array.Copy(BitConverter.GetBytes((ushort)(this.ms.Length + 2L)), array, 2);
					Array.Copy(BitConverter.GetBytes((ushort)type), 0, array, 2, 2);
					if (this.ms.Length > 0L)
					{
						// GetBuffer returns the stream's whole internal array, which can be longer
						// than Length, so only Length bytes are copied.
						Array.Copy(this.ms.GetBuffer(), 0L, array, 4L, this.ms.Length);
					}
					Msg item = new Msg
					{
						data = array
					};
					this.queueSendMsgs.Enqueue(item);
				}
				// This is called after the lock is released; FlushMsg takes the same lock itself.
				this.FlushMsg();
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Frames are sent from the head of the queue in order, and each is removed only once every
		/// byte has gone out. A zero-byte send marks the link invalid and stops. A SocketException
		/// with error code 10035 leaves the link valid and the unfinished frame at the head with
		/// its dataBytes, so the next call resumes at the first unsent byte. Any other error code
		/// invalidates the link.
		/// </summary>
		public void FlushMsg()
		{
			if (!this.isValid)
			{
				return;
			}
			lock (this.queueSendMsgs)
			{
				if (this.queueSendMsgs.Count >= 1)
				{
					try
					{
						bool flag = true;
						while (flag && this.queueSendMsgs.Count > 0)
						{
							Msg msg = this.queueSendMsgs.Peek();
							while (msg.dataBytes < msg.data.Length)
							{
								int num = this.baseSocket.Send(msg.data, msg.dataBytes, msg.data.Length - msg.dataBytes, System.Net.Sockets.SocketFlags.None);
								if (num <= 0)
								{
									this.isValid = false;
									flag = false;
									break;
								}
								msg.dataBytes += num;
							}
							if (flag)
							{
								this.queueSendMsgs.Dequeue();
							}
						}
					}
					catch (System.Net.Sockets.SocketException ex)
					{
						if (ex.ErrorCode != 10035)
						{
							this.isValid = false;
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}
		/// <summary>
		/// Frames are read in two phases. With no frame in progress, it waits for at least 4
		/// available bytes, then reads the 2-byte length and the 2-byte type. A length of 0
		/// disposes the link, a length of 2 queues a payload-less frame at once, and a longer
		/// length allocates length − 2 payload bytes. Example: length 12 gives a 10-byte payload,
		/// which fills over one or more Receive calls and is queued when dataBytes reaches 10. The
		/// loop ends when no bytes remain, and a partial frame stays in curRecvMsg for the next
		/// call.
		/// </summary>
		private void RecvData()
		{
			int num = 0;
			try
			{
				while (this.baseSocket.Available > 0)
				{
					if (this.curRecvMsg == null)
					{
						if (this.baseSocket.Available < 4)
						{
							break;
						}
						num = this.baseSocket.Receive(this.msglenthbuf);
						if (num < this.msglenthbuf.Length)
						{
							break;
						}
						this.NextMsgLenth = (int)BitConverter.ToUInt16(this.msglenthbuf, 0);
						if (this.NextMsgLenth == 0)
						{
							this.Dispose();
							break;
						}
						num = this.baseSocket.Receive(this.msgtypebuf);
						if (num < this.msgtypebuf.Length)
						{
							break;
						}
						this.curRecvMsg = new Msg
						{
							type = (MsgType)BitConverter.ToUInt16(this.msgtypebuf, 0)
						};
						if (this.NextMsgLenth > 2)
						{
							this.curRecvMsg.data = new byte[this.NextMsgLenth - 2];
						}
						else if (this.NextMsgLenth == 2)
						{
							this.queueRecvMsgs.Enqueue(this.curRecvMsg);
							this.curRecvMsg = null;
						}
					}
					else
					{
						num = this.baseSocket.Receive(this.curRecvMsg.data, this.curRecvMsg.dataBytes, this.curRecvMsg.data.Length - this.curRecvMsg.dataBytes, System.Net.Sockets.SocketFlags.None);
						// Zero bytes from Receive while payload is still expected marks the link
						// invalid.
						if (num <= 0)
						{
							this.isValid = false;
							break;
						}
						this.curRecvMsg.dataBytes += num;
						if (this.curRecvMsg.dataBytes == this.curRecvMsg.data.Length)
						{
							this.queueRecvMsgs.Enqueue(this.curRecvMsg);
							this.curRecvMsg = null;
						}
					}
				}
			}
			catch (System.Net.Sockets.SocketException ex)
			{
				if (ex.ErrorCode != 10035)
				{
					this.isValid = false;
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// The frame is returned as recms, the same stream object on every call, so the caller must
		/// finish reading it before calling again. A frame with no payload comes back as an empty
		/// stream with hasmsg true. When the link is invalid or nothing is queued, the result is
		/// null with hasmsg false. RecvData runs under the receive-queue lock, the same lock
		/// SetSocket takes to clear that queue.
		/// </summary>
		public System.IO.MemoryStream RecMsg(out MsgType type, out bool hasmsg)
		{
			System.IO.MemoryStream result;
			lock (this.queueRecvMsgs)
			{
				type = MsgType.none;
				hasmsg = false;
				if (!this.isValid)
				{
					result = null;
				}
				else
				{
					this.RecvData();
					if (this.queueRecvMsgs.Count < 1)
					{
						result = null;
					}
					else
					{
						try
						{
							Msg msg = this.queueRecvMsgs.Dequeue();
							type = msg.type;
							hasmsg = true;
							if (msg.data != null)
							{
								this.recms.Position = 0L;
								this.recms.SetLength((long)msg.data.Length);
								this.recms.Capacity = msg.data.Length;
								this.recms.Write(msg.data, 0, msg.data.Length);
								this.recms.Position = 0L;
							}
							else
							{
								this.recms.SetLength(0L);
								this.recms.Position = 0L;
							}
							result = this.recms;
						}
						catch (Exception)
						{
							result = null;
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// The base implementation always reports no message; a subclass can override it.
		/// </summary>
		public virtual System.IO.MemoryStream RecvBattleMsg(out MsgType type, out bool hasmsg)
		{
			type = MsgType.none;
			hasmsg = false;
			return null;
		}
		/// <summary>
		/// This uses the same receive path as the stream overload but returns the dequeued Msg's
		/// own data array without copying it. A frame without payload gives an empty array. Null
		/// means the link is invalid or nothing is queued, and type stays MsgType.none in that
		/// case.
		/// </summary>
		public byte[] RecMsg(out MsgType type)
		{
			byte[] result;
			lock (this.queueRecvMsgs)
			{
				type = MsgType.none;
				if (!this.isValid)
				{
					result = null;
				}
				else
				{
					this.RecvData();
					if (this.queueRecvMsgs.Count < 1)
					{
						result = null;
					}
					else
					{
						try
						{
							Msg msg = this.queueRecvMsgs.Dequeue();
							if (msg != null)
							{
								type = msg.type;
								if (msg.data == null)
								{
									result = new byte[0];
								}
								else
								{
									result = msg.data;
								}
							}
							else
							{
								result = null;
							}
						}
						catch (Exception)
						{
							result = null;
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// If s is null, setting Blocking throws after baseSocket has already become null, and the
		/// catch leaves isValid and both queues unchanged. Unlike the constructors, this method
		/// does not set NoDelay on the new socket.
		/// </summary>
		public void SetSocket(System.Net.Sockets.Socket s)
		{
			try
			{
				if (this.baseSocket != null)
				{
					this.baseSocket.Close();
				}
				// The old socket is closed and both queues are cleared. Frames that were queued or
				// received for the previous connection are dropped, not carried over, and so is a
				// message that was still being received.
				this.baseSocket = s;
				this.baseSocket.Blocking = false;
				this.isValid = true;
				lock (this.queueSendMsgs)
				{
					this.queueSendMsgs.Clear();
				}
				lock (this.queueRecvMsgs)
				{
					this.queueRecvMsgs.Clear();
					this.curRecvMsg = null;
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// The socket and both streams are released and set to null, so a repeated call skips them.
		/// isValid is not changed, and SendMsg then returns early because baseSocket is null.
		/// </summary>
		public void Dispose()
		{
			if (this.baseSocket != null)
			{
				this.baseSocket.Close();
				this.baseSocket = null;
			}
			if (this.ms != null)
			{
				this.ms.Dispose();
				this.ms = null;
			}
			if (this.recms != null)
			{
				this.recms.Dispose();
				this.recms = null;
			}
		}
		/// <summary>
		/// Sets isKicked, then releases the socket and streams through Dispose; subclasses can
		/// override this method.
		/// </summary>
		public virtual void KickOut()
		{
			this.isKicked = true;
			this.Dispose();
		}
		public const int MAX_MSG_COUNT = 32;
		public float linkInTime;
		public bool isPlayer;
		private System.Collections.Generic.Queue<Msg> queueSendMsgs = new System.Collections.Generic.Queue<Msg>();
		private System.Collections.Generic.Queue<Msg> queueRecvMsgs = new System.Collections.Generic.Queue<Msg>();
		/// <summary>
		/// This is the frame whose header has been read but whose payload is still incomplete; it
		/// is null between frames.
		/// </summary>
		private Msg curRecvMsg;
		private byte[] msglenthbuf = new byte[2];
		private byte[] msgtypebuf = new byte[2];
		private byte[] typebuf = new byte[2];
		/// <summary>
		/// This flag is cleared when a send or receive fails, and FlushMsg and RecMsg do nothing
		/// while it is false. After construction, only SetSocket sets it back to true.
		/// </summary>
		public bool isValid;
		public bool isKicked;
		public System.Net.Sockets.Socket baseSocket;
		private System.IO.MemoryStream ms;
		private System.IO.MemoryStream recms = new System.IO.MemoryStream();
		/// <summary>
		/// Holds the last length field read, which counts the 2 type bytes as well as the payload.
		/// </summary>
		private int NextMsgLenth;
	}
	/// <summary>
	/// Carries two values as tags 1 and 2 in one message, for example through
	/// SendMsg&lt;ProtoMsg&lt;A, B&gt;&gt;. The parameterless constructor serves deserialization.
	/// </summary>
	[ProtoContract]
	public class ProtoMsg<T, T1>
	{
		public ProtoMsg()
		{
		}
		public ProtoMsg(T msg1, T1 msg2)
		{
			this.m1 = msg1;
			this.m2 = msg2;
		}
		[ProtoMember(1)]
		public T m1;
		[ProtoMember(2)]
		public T1 m2;
	}
	/// <summary>
	/// Same as the two-value form, with a third value carried as tag 3.
	/// </summary>
	[ProtoContract]
	public class ProtoMsg<T, T1, T2>
	{
		public ProtoMsg()
		{
		}
		public ProtoMsg(T msg1, T1 msg2, T2 msg3)
		{
			this.m1 = msg1;
			this.m2 = msg2;
			this.m3 = msg3;
		}
		[ProtoMember(1)]
		public T m1;
		[ProtoMember(2)]
		public T1 m2;
		[ProtoMember(3)]
		public T2 m3;
	}
	[ProtoContract]
	public class 卡牌使用方案
	{
		/// <summary>
		/// Parameter order differs from member order: ID goes to 卡牌ID (tag 6) and GUID goes to
		/// 卡牌guID (tag 1). Swapping the two arguments still yields a valid message, but with the
		/// numbers exchanged.
		/// </summary>
		public 卡牌使用方案(int ID, int GUID, int 回合, int X, int Y, bool 是单位类型)
		{
			this.卡牌ID = ID;
			this.卡牌guID = GUID;
			this.使用回合 = 回合;
			this.位置X = X;
			this.位置Y = Y;
			this.单位类型 = 是单位类型;
		}
		public 卡牌使用方案()
		{
		}
		[ProtoMember(1)]
		public int 卡牌guID;
		[ProtoMember(2)]
		public int 使用回合;
		[ProtoMember(3)]
		public int 位置X;
		[ProtoMember(4)]
		public int 位置Y;
		[ProtoMember(5)]
		public bool 单位类型;
		[ProtoMember(6)]
		public int 卡牌ID;
	}

	/// <summary>
	/// 套牌相关消息协议
	/// </summary>
	[ProtoContract]
	public class 消息_查询玩家所有套牌
	{
		[ProtoMember(1)]
		public string 套牌名;
	}
	[ProtoContract]
	public class 消息_查看新套牌
	{
		public 消息_查看新套牌(int id)
		{
			this.cardId = id;
		}
		public 消息_查看新套牌()
		{
		}
		[ProtoMember(1)]
		public int cardId;
	}
	[ProtoContract]
	public class 消息_新建套牌
	{
		public 消息_新建套牌(string text)
		{
			this.套牌名 = text;
		}
		public 消息_新建套牌()
		{
		}
		[ProtoMember(1)]
		public string 套牌名;
	}
	[ProtoContract]
	public class 消息_保存套牌相关信息结果
	{
		/// <summary>
		/// Constructors that omit temp leave deckInfo null, and protobuf-net leaves it out of the
		/// message. Constructors that omit index leave deckIndex at 0.
		/// </summary>
		public 消息_保存套牌相关信息结果(int result, 套牌 temp)
		{
			this.结果 = result;
			this.deckInfo = temp;
		}
		public 消息_保存套牌相关信息结果(int result)
		{
			this.结果 = result;
		}
		public 消息_保存套牌相关信息结果(int result, int index)
		{
			this.结果 = result;
			this.deckIndex = index;
		}
		public 消息_保存套牌相关信息结果(int result, 套牌 temp, int index)
		{
			this.结果 = result;
			this.deckIndex = index;
			this.deckInfo = temp;
		}
		public 消息_保存套牌相关信息结果()
		{
		}
		[ProtoMember(1)]
		public int 结果;
		[ProtoMember(2)]
		public 套牌 deckInfo;
		[ProtoMember(3)]
		public int deckIndex;
	}
	[ProtoContract]
	public class 消息_修改套牌名
	{
		public 消息_修改套牌名(string text, int index)
		{
			this.套牌名 = text;
			this.套牌索引值 = index;
		}
		public 消息_修改套牌名()
		{
		}
		[ProtoMember(1)]
		public string 套牌名;
		[ProtoMember(2)]
		public int 套牌索引值;
	}
	[ProtoContract]
	public class 消息_保存当前套牌
	{
		/// <summary>
		/// Only 套牌索引值 is set here; the caller fills Deck and the other members. Every instance
		/// starts with index at 1, not 0.
		/// </summary>
		public 消息_保存当前套牌(int index)
		{
			this.套牌索引值 = index;
		}
		public 消息_保存当前套牌()
		{
		}
		[ProtoMember(2)]
		public List<int> Deck = new List<int>();
		[ProtoMember(1)]
		public int 套牌索引值;
		[ProtoMember(3)]
		public bool 可用;
		[ProtoMember(4)]
		public int Race1;
		[ProtoMember(5)]
		public int Race2;
		[ProtoMember(6)]
		public int Race1Num;
		[ProtoMember(7)]
		public int Race2Num;
		[ProtoMember(8)]
		public int index = 1;
		[ProtoMember(9)]
		public int attackValue;
	}
	[ProtoContract]
	public class 消息_删除当前套牌
	{
		public 消息_删除当前套牌(int index, string name)
		{
			this.套牌索引值 = index;
			this.套牌名 = name;
		}
		public 消息_删除当前套牌()
		{
		}
		[ProtoMember(1)]
		public int 套牌索引值;
		[ProtoMember(2)]
		public string 套牌名;
	}
}
