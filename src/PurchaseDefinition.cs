/*
 * Serializable pairing of a purchase package with its string id.
 */
using System;
using UnityEngine;

[Serializable]
public class PurchaseDefinition
{
  public PurchasePackages package;
  public string id;

  public PurchaseDefinition(PurchasePackages _package, string _id)
  {
    package = _package;
    id = _id;
  }
}
