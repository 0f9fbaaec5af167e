/*
 * Shows one event entry and works out whether it is open now. Refresh builds startTime and endTime
 * for today from the event's hours and minutes. It then writes the name, prompt, open days and
 * time range, greys the background when the event is not open, and applies rules for 编号 1, 2 and
 * 3, including the win-count unlock for 3. GetState checks the current day against the 开放周期 bit
 * mask and the current time against startTime and endTime, so it depends on Refresh having run
 * that day. OnClick blocks locked or unreleased events with a message and otherwise passes this
 * entry to SceneTournament.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Text.RegularExpressions;
using ixlabex;
/// <summary>
/// 有关赛事的游戏脚本
/// </summary>
public class Tournament : MonoBehaviour {
    /// <summary>
    /// 赛事状态：
    /// 未开放、未到开放时间、开放中、开放时间已结束
    /// </summary>
    public enum 赛事状态 { 未开放, 未到开放时间, 开放中, 开放时间已结束, 每天段后废弃 };
    public Text textName;       //赛事名称
    public Text textOpenTime;   //赛事开放时间
    public Text textPrompt;     //赛事匹配提示
    public Text textDesc;       //赛事描述
    public BetterOutline DescOutline;//文字描边
    public Image imageBG;       //赛事背景图片

    public 赛事 tournament;     //详见pb
    /// <summary>
    /// Until the first Refresh this is DateTime.MinValue, so on a matching day GetState returns
    /// 开放时间已结束.
    /// </summary>
    public DateTime startTime;  //赛事开放起始时间，例如赛事9：00开放，则此处为9：00
    public DateTime endTime;    //赛事开放结束时间，例如赛事15：00结束，则此处为15：00

    /// <summary>
    /// Sum of wins over chapter 1 stages, each capped at that stage's required count.
    /// </summary>
    private int 真理之路胜利次数; //主要用于真理之路的锁定
	private Color32 绿色描边; //活动正在开放时的绿色描边
    public Material materialDisColor;   //使背景图片为黑白色的材质
	void Awake(){
		绿色描边 = new Color32 (60, 117, 25, 255);
	}
    // 脚本初始化
    void Start () {
    }
    // Update is called once per frame
    void Update () {
    }
    /// <summary>
    /// Only the 编号 3 branch of Refresh changes this, so every other event stays clickable.
    /// </summary>
    private bool isOpenTournament = true;
    //刷新赛事信息
    public void Refresh(){
        DateTime now = DateTime.Now;
        //赛事图片
        imageBG.sprite = CustomResources.GetSpriteByName("activity" + tournament.编号);
        imageBG.SetNativeSize();

        //开放时间
		//开放起始时间
        startTime = new DateTime(now.Year, now.Month, now.Day, tournament.开放起始小时, tournament.开放起始分钟, 0);
        //开放结束时间
		if(tournament.开放结束小时 > 23){
			// An end hour above 23 means the next midnight: now plus one day, minus the current
			// hours, minutes and seconds.
			endTime = DateTime.Now.AddDays(1).AddHours(-DateTime.Now.Hour).AddMinutes(-DateTime.Now.Minute).AddSeconds(-DateTime.Now.Second); 
		}else{
			// In this branch the hour is at most 23, so the day term adds 0 and the hour stays as
			// given.
			endTime = new DateTime(now.Year, now.Month, now.Day + tournament.开放结束小时 / 24, tournament.开放结束小时 % 24, tournament.开放结束分钟, 0);
		}

            textName.text = tournament.名称;
            textPrompt.text = Regex.Unescape(tournament.提示);

            string week = string.Empty;
            //星期
            if (tournament.开放周期 > 0) {
                for (int i = 0; i < 7; i++) {
                        // << binds tighter than &, so this tests bit i; e.g. 开放周期 65 sets bits 0
                        // and 6 and gives "周日,周六".
                        if ((1 << i & tournament.开放周期) > 0) {
	                        if (i > 0)
	                            week += ",";
	                        week += (赛事开放周期)i; 
                        }
                }
                week += "\n";
            }
            
            // A span of 24 hours or more, such as 0 to 24, is shown as all day instead of a time
            // range.
            if (tournament.开放结束小时 - tournament.开放起始小时 >= 24) {
                textOpenTime.text = week + "全天开放";
            } else {
                textOpenTime.text = week + string.Format("{0:D2}:{1:D2}-{2:D2}:{3:D2}"
                , tournament.开放起始小时, tournament.开放起始分钟, tournament.开放结束小时, tournament.开放结束分钟);
            }

            //使未开放活动的icon变为黑白效果
            if (GetState() == 赛事状态.未到开放时间 || GetState() == 赛事状态.未开放)
            {
                // Event 1 keeps its colour background even when it is not open.
                if (tournament.编号 != 1)
                    this.imageBG.material = materialDisColor;
                else
                    this.imageBG.material = null;
            }
            else
            {
                this.imageBG.material = null;
            }
            if (tournament.编号 == 3)//真理之路活动
            {
                this.真理之路胜利次数 = 0;
                //获取章节一的战役进度
                var record = Player.获取玩家战役记录(1);
                if (record != null)
                {
                    foreach (var item in record.关卡记录列表)
                    {
                        //获取关卡要求通关的次数
                        var needWins = PveDB.获取战役(1).获取关卡(item.编号).完成所需通关次数;
                        //如果该关卡的胜利次数小于要求的胜利次数，那么胜利次数就加上该关卡的通关次数
                        if (item.胜利次数 < needWins)
                        {
                            this.真理之路胜利次数 += item.胜利次数;
                        }
                        else
                        {
                            //如果已通过的关卡的胜利次数大于或者等于要求的胜利次数，就加上要求的胜利次数
                            this.真理之路胜利次数 += needWins;
                        }
                    }
                }

                // This material choice replaces the one set above for event 3, and it also decides
                // whether OnClick lets the event open.
                if (this.真理之路胜利次数 >= Player.玩家数据.远征星海解锁胜场数)
                {
                    this.isOpenTournament = true;
                    imageBG.material = null;
                }
                else
                {
                    this.isOpenTournament = false;
                    imageBG.material = this.materialDisColor;
                }
            }
            if (tournament.编号 == 1)     //恶魔冲击活动
            {
                if (GetState() == 赛事状态.开放中)
                {
                    textDesc.text = "活动进行中";
                    DescOutline.effectColor=绿色描边;
                }
                else
                {
                    textDesc.text = "开放时间";
                    DescOutline.effectColor=Color.black;
                }
            }
            else
            {
                textDesc.text = "开放时间";
                DescOutline.effectColor=Color.black;
            }
            // Events 2 and 3 replace the description text chosen above and hide the time text.
            if (tournament.编号 == 2){    //传送活动
                textDesc.text = "即将开放";
                textOpenTime.enabled = false;   //即将开放时不显示开放时间
            }
            else if (tournament.编号 == 3){   //真理之路
                textDesc.text = "全天开放";
                textOpenTime.enabled = false;
            }
        
    }
    //点击赛事
	public void OnClick(){
        // Event 3 is blocked only while locked; event 2 is always blocked.
        if (!this.isOpenTournament && this.tournament.编号 == 3)
        {
            MessageBox.ShowMessage("提示", "真理之拳通关33次，解锁此活动");
            return;
        }
        if (this.tournament.编号 == 2)
        {
            MessageBox.ShowMessage("提示", "活动暂未开放，敬请期待");
            return;
        }
        SceneTournament.Instance.ShowTournament(this);
    }
    //获取赛事状态
    public 赛事状态 GetState() {
        DateTime now = DateTime.Now;
        // DayOfWeek counts Sunday as 0, matching bit 0 of 开放周期.
        bool isWeek = (1 << (int)now.DayOfWeek & tournament.开放周期) > 0;
        if (isWeek)
        { //当星期符合要求时
            // The comparisons are strict: at exactly startTime the state is still 未到开放时间, and at
            // exactly endTime it is still 开放中.
            if (now > startTime) 
            {
                if (now > endTime)
                {
                    return 赛事状态.开放时间已结束; //时间已过
                }
                else
                {
                    return 赛事状态.开放中; //正在开放
                }
            }
            else
            {
                return 赛事状态.未到开放时间; //未到开放时间
            }
        }
        else {
            return 赛事状态.未开放; //目前不开放
        }
    }
}
