using SND;
using UnityEngine;

using System.Text;
using UnityEngine.UI;
using SettingKeyboardMouse;
using System.Security.Cryptography;
using COMDATA;
using FilmSetting;
using Controller;
using CHAR;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.AddressableAssets;
using SYS;
using BUILD;
using System.Text.Json;
using System.IO;
using EnumDetails;
using Cysharp.Threading.Tasks;
using SAVEDATA;
using SAVEDATA.System;
using SAVEDATA.Game;
using SAVEDATA.SaveLoad;
using UnityEngine.Analytics;
using STORY;
using BATTLE;
using ObvaBex.SaveData;
using FuncInfos;
using CUT;
using ObjectHitTest;
using LocalizationExtension;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;
using DG.Tweening;
using UnityEngine.Rendering;
using UnityEngine.Video;

using Encoding = System.Text.Encoding;

public static class SUtilityManager
{
    /// <summary>
    /// Deep copy by a DataContractSerializer round trip. T must be serializable by it, and only
    /// members it writes reach the copy.
    /// </summary>
    public static T DeepClone<T>(T obj)
    {
        using (var memoryStream = new MemoryStream())
        {
            var formatter = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
            formatter.WriteObject(memoryStream, obj);
            memoryStream.Position = 0;
            return (T)formatter.ReadObject(memoryStream);
        }
    }
}
