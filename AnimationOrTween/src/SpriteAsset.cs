/*
 * Declares serializable data holders: a tag record with name, index, size and length, a sprite
 * mesh record of vertices, uv and triangles, and an asset pairing one texture with SpriteInfor
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class SpriteTagInfor
{
    public string name;
    public int index;
    public Vector2 size;
    public int Length;
}
[Serializable]
public class InlineSpriteInfor
{
    public Vector3 textpos;
    public Vector3[] vertices;
    public Vector2[] uv;
    public int[] triangles;

}


/// <summary>
/// 图片预制体
/// </summary>
public class SpriteAsset : ScriptableObject
{

    /// <summary>
    /// 图片纹理
    /// </summary>
    public Texture texSource;

    /// <summary>
    /// 图片信息列表
    /// </summary>
    public List<SpriteInfor> listSpriteInfor;


}
