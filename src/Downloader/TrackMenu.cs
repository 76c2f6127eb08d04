/*
 * Declares plain data types: DownInfo bundles a url, type, tag, position, scale, rotation,
 * animation choice and showing time. ModelParams lists names that match those fields, and two
 * enums list animation choices and window states.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public enum AnimationType
{
    First, Second, Third
}

namespace Downloader
{
    public struct DownInfo
    {
        public string url;
        public string type;
        public Vector3 pos;
        public Vector3 scale;
        public Vector3 rotation;
        public AnimationType animation;
        public string tag;
        public float timeShowing;
    }
}

public enum ModelParams
{
    url,
    position,
    scale,
    rotation,
    animation,
    type,
    tag,
    timeShowing
}

public enum WindowState
{
    Close, Closing, Opening, Open
}
