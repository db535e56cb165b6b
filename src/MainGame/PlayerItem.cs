/*
 * Holds one inventory item for XML storage, as an Item element with key, isNew and didComplete
 * attributes.
 */
using Shared;
using System.Xml.Serialization;

namespace MainGame
{
  [XmlTypeAttribute("Item")]
  public class PlayerItem
  {
    [XmlAttributeAttribute("key")]
    public string Key { get; set; }

    [XmlAttributeAttribute("isNew")]
    public bool IsNew { get; set; }

    [XmlAttributeAttribute("didComplete")]
    public bool DidComplete { get; set; }

    public bool IsChronicle
    {
      get
      {
        return CheckIsChronicle(Key);
      }
    }

    public static bool CheckIsChronicle(string itemKey)
    {
      bool isChronicle = false;
      if (itemKey != null)
      {
        // True only when Chronicle occurs after the first character, so "Item/Chronicle1" is true
        // and "Chronicle1" is false; a null key gives false.
        isChronicle = itemKey.IndexOf("Chronicle") > 0;
      }
      return isChronicle;
    }
  }
}
