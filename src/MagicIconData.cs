/*
 * Unity component holding the effect prefabs for command selection, level-up and dungeon
 * selection, frame sprite lists for silver, gold, platinum, vermillion and legend, base icons and
 * reload sprites.
 */
using System.Collections.Generic;
using MAGIC;
using UnityEngine;
using UnityEngine.Serialization;

public class MagicIconData : MonoBehaviour
{
   public GameObject FxSelectCommand ;

   public GameObject FxSelectedCommand ;

   public GameObject FxSLvUp ;

   public GameObject FxDungeonSelected ;

   public List<Sprite> SpriteFramesSilver;

   public List<Sprite> SpriteFramesGold;

   public List<Sprite> SpriteFramesPlatinum;

   
   public List<Sprite> SpriteFramesVermillion;

   public List<Sprite> SpriteFramesLegend;

   public List<Sprite> SpriteIconBase;

   public Sprite SpriteIconReloadBase ;

   public Sprite SpriteIconReload ;
}
