/*
 * Creates deep copies by serializing an object with DataContractSerializer into an in-memory
 * stream and reading it back.
 */
using UnityEngine;

using System.Text;
using UnityEngine.UI;
using System.Security.Cryptography;
using COMDATA;
using Controller;
using CHAR;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.AddressableAssets;
using SYS;
using System.Text.Json;
using System.IO;
using Cysharp.Threading.Tasks;
using STORY;
using CUT;
using UnityEngine.InputSystem;
using DG.Tweening;
using UnityEngine.Rendering;

using Encoding = System.Text.Encoding;

public static class SUtilityManager
{
    public static T DeepClone<T>(T obj)
    {
        using (var memoryStream = new MemoryStream())
        {
            var formatter = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
            formatter.WriteObject(memoryStream, obj);
            // Rewinds the stream after writing, or ReadObject would start at the end and find no
            // data. T must be serializable by DataContractSerializer.
            memoryStream.Position = 0;
            return (T)formatter.ReadObject(memoryStream);
        }
    }
}
