/*
 * Declares global enums, grouped in regions named after ad networks, Android and Google Play
 * services and the game itself, plus one plain struct. Most members take default values counting
 * up from 0. Where values are set explicitly, an int cast to the enum keeps its meaning only while
 * those values stay as written.
 */
#region ***** Adcolony:Video plus *****
public enum ADCVideoZoneType { None, Interstitial, V4VC }
#endregion


#region ***** Android native *****
public enum AN_LicenseRequestResult {
    RESULT_LICENSED,
    RESULT_RETRY,
    RESULT_NOT_LICENSED,
    ERROR_CHECK_IN_PROGRESS,
    ERROR_INVALID_PACKAGE_NAME,
    ERROR_INVALID_PUBLIC_KEY,
    ERROR_MISSING_PERMISSION,
    ERROR_NON_MATCHING_UID,
    ERROR_NOT_MARKET_MANAGED,
    ERROR_UNKNOWN
}
#endregion


#region ***** Android GMS Base *****
public enum AN_CameraCaptureType {
    Thumbnail,
    FullSizePhoto
}

public enum AN_PlusBtnAnnotation {
    ANNOTATION_NONE,
    ANNOTATION_BUBBLE,
    ANNOTATION_INLINE
}

public enum AN_PlusBtnSize {
    SIZE_SMALL,
    SIZE_MEDIUM,
    SIZE_TALL,
    SIZE_STANDARD
}

#endregion




#region ***** AndroidDialog *****
public enum AndroidDialogResult{
    YES, NO, RATED, REMIND, DECLINED, CLOSED
}
#endregion


#region ***** AndroidATMEDIA *****
/// <summary>
/// Months are zero-based, with JANUARY as 0 and DECEMBER as 11, so a month numbered 1 to 12 needs
/// one subtracted before a cast.
/// </summary>
public enum AndroidMonth {
    JANUARY,
    FEBRUARY,
    MARCH,
    APRIL,
    MAY,
    JUNE,
    JULY,
    AUGUST,
    SEPTEMBER,
    OCTOBER,
    NOVEMBER,
    DECEMBER
}
#endregion


#region ***** Ads Manager *****
public enum AdLocation{ Auto, Scoreboard, Store, StoreCash, Repeat, InsufficientMoney, VirtualCurrency1 }
public enum AdsType{ Admob, Vungle, AdColony, AdBuddiz, Chartboost, Ogury, NONE }
#endregion


#region ***** Android Activity & Helpers *****
/// <summary>
/// RESULT_OK is -1 rather than 0, so a result code of zero casts to RESULT_CANCELED.
/// </summary>
public enum AdroidActivityResultCodes {
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1
}
#endregion


#region ***** Arcade Generator *****
public enum ArcadeDirection {Top, Bottom, Left, Right, TopLeft, TopRight, BottomLeft, BottomRight}
#endregion


#region ***** Connection Failed *****
public enum ConnectionFailedType { NoConnection, Timeout }
#endregion


#region ***** Facebook Utility *****
/// <summary>
/// ToString gives the lowercase member names as written.
/// </summary>
public enum FacebookProfileImageSize {
    large,
    normal,
    small,
    square
}
#endregion


#region ***** GA *****
public enum DeviceResolution { iPad, iPhone4, iPhone5 }
#endregion


#region ***** Game *****
/// <summary>
/// YesQuitController sets NONE when quitting, then sets IN_GAME again for Arcade and Zen.
/// </summary>
public enum GameState { TITLE, MAINMENU, SET_SELECTION, STAGE_SELECTION, ARCADEHOME, ARCADELEADERBOARD, ARCADESCOREBOARD, ARCADETUTORIAL, ZENHOME,
    IN_GAME, PLAY, POWERUP, OPTION, CONFIRM_OPTION, CREDITS, ACHIEVEMENT, STORE, STORECASH, PopUp, SALE, SALEDOUBLER, NOTIFARCADE,
    NOTIFARCADEHIGHSCORE, INSUFPOP, SCOREBOARD, SOCIAL, OGURY, CB, NONE }
public enum GameMode { Classic, Arcade, Zen }
public enum SocialType { Facebook, Google, Twitter }
public enum HTTPMethod { GET, POST }
#endregion


#region ***** GoogleAd *****
/// <summary>
/// Counting starts at 1, so SMART_BANNER is 2 and MEDIUM_RECTANGLE is 5; default(GADBannerSize) is
/// 0, which names no member.
/// </summary>
public enum GADBannerSize {
    BANNER = 1,
    SMART_BANNER,
    FULL_BANNER,
    LEADERBOARD,
    MEDIUM_RECTANGLE
};

public enum GADInAppResolution {
    RESOLUTION_SUCCESS,
    RESOLUTION_FAILURE,
    RESOLUTION_INVALID_PRODUCT,
    RESOLUTION_CANCELLED
}
#endregion


#region ***** GameCenterManager *****
public enum GCBoardTimeSpan{ TODAY, WEEK, ALL_TIME }
public enum GCCollectionType{ FRIENDS, GLOBAL}
#endregion


#region ***** GameServiceManager *****
public enum GPAchievementState { STATE_UNLOCKED, STATE_REVEALED, STATE_HIDDEN }
public enum GPAchievementType { TYPE_STANDARD, TYPE_INCREMENTAL }
public enum GPBoardTimeSpan{ TODAY, WEEK, ALL_TIME }
/// <summary>
/// The order differs from GCCollectionType: GLOBAL is 0 here but FRIENDS is 0 there, so converting
/// between the two by integer cast swaps them.
/// </summary>
public enum GPCollectionType{ GLOBAL, FRIENDS }
public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }
public enum GPGameRequestType { TYPE_GIFT = 1, TYPE_WISH = 2 }
public enum GPLogLevel { VERBOSE, INFO, WARNING, ERROR }
/// <summary>
/// Values jump from 7 to 14 and then to 2000, so an int in a gap, such as 8, casts to an unnamed
/// value.
/// </summary>
public enum GP_AppStateStatusCodes {
    STATUS_OK = 0,
    STATUS_INTERNAL_ERROR = 1,
    STATUS_CLIENT_RECONNECT_REQUIRED = 2,
    STATUS_NETWORK_ERROR_STALE_DATA = 3,
    STATUS_NETWORK_ERROR_NO_DATA = 4,
    STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
    STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
    STATUS_DEVELOPER_ERROR = 7,
    STATUS_INTERRUPTED = 14,
    STATUS_TIMEOUT = 15,
    STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
    STATUS_WRITE_SIZE_EXCEEDED = 2001,
    STATUS_STATE_KEY_NOT_FOUND = 2002,
    STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}
/// <summary>
/// Shares -1, 0 and 1 with AdroidActivityResultCodes and adds codes from 10001 upward.
/// </summary>
public enum GP_GamesActivityResultCodes {
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1,
    RESULT_RECONNECT_REQUIRED = 10001,
    RESULT_SIGN_IN_FAILED = 10002,
    RESULT_LICENSE_FAILED = 10003,
    RESULT_APP_MISCONFIGURED = 10004,
    RESULT_LEFT_ROOM = 10005,
    RESULT_NETWORK_FAILURE = 10006,
    RESULT_SEND_REQUEST_FAILED = 10007,
    RESULT_INVALID_ROOM = 10008
}
#endregion


#region ***** Heyzap addON *****
struct ABCDStruct
{
    public uint A, B, C, D;
}
#endregion


#region ***** Users *****
#endregion


#region ***** Voucher Code *****
#endregion
