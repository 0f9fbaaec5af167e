using UnityEngine;
using System;


/// <summary>
///图片信息
/// </summary>
[Serializable]
public class SpriteInfor
{
    /// <summary>
    /// 子图ID
    /// </summary>
    public int ID;


    /// <summary>
    /// 子图名
    /// </summary>
    public string name;

    /// <summary>
    /// 子图中心点
    /// </summary>
    public Vector2 pivot;


    /// <summary>
    /// 子图的矩形区域
    /// </summary>
    public Rect rect;


    /// <summary>
    /// 图片素材
    /// </summary>
    public Sprite sprite;


}
