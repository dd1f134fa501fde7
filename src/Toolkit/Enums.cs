/*
 * Enums shared across the toolkit; several become text by name through ConvertToString, so
 * renaming a value changes that text.
 */
using System;

public enum MageAppType { freemium, paid, free }

/// <summary>UI languages; AppSettings.UISettings.langCount counts every value, none included.</summary>
public enum MageAppUILang { none, en, ru, de, fr, es, it, pt, tr, ja, ko, zh, nl, pl, sv, da, fi, no, ar }

/// <summary>
/// Flags: views combine, so InAppView | CrossPromotionView is 5.
/// </summary>
[Flags]
public enum MageAppUIViewMode { none = 0, InAppView = 1, BuyFullVersionView = 2, CrossPromotionView = 4, DummyView = 8 }

public enum MageAppPlatform { none, android, ios, standalone, webgl }

public enum MageAppStore { std, apple, google, amazon, xiaomi }

public enum MageAppBrand { MAGE }

/// <summary>
/// InAppProducts saves the country code as an int, so reordering values changes what saved codes
/// mean.
/// </summary>
public enum MageAppCountryCode { UN, RU, US, GB, DE, FR, ES, IT, PT, BR, TR, JP, KR, CN, UA, BY, KZ }

public enum IAPAction { Restore, Purchase, PurchasePick }

public enum FVTAction { CreateUIView, CloseUIView, OpenApp }

namespace MTK.FileStorage
{
    public enum MageAppStorageServices { OVH }
}
