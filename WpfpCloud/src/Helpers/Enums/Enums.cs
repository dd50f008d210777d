/*
 * Enumerations shared by the models, the view models and the sync library wrapper. Several of them
 * are compared with, or cast from, numbers that the library returns.
 */
using System;

namespace WpfpCloud.Helpers.Enums
{
    /// <summary>
    /// Values are powers of two so they combine; for example, Running | Hovered is 20.
    /// </summary>
    [Flags]
    public enum UploadStatusEnum
    {
        None = 0,
        Offline = 1,
        Paused = 2,
        Running = 4,
        Finished = 8,
        Hovered = 16,
        Error = 32
    }

    public enum MySharesTypeEnum
    {
        FOLDER,
        FILE,
        VIRTUAL_FOLDER,
        REGULAR_SHARE,
        CRYPTO_SHARE
    }

    public enum ContactTypeEnum
    {
        RegularContact,
        BisnessMember,
        Team
    }

    public enum IsSocialRegistrationStartedEnum
    {
        No
    }

    public enum StoragePlanEnum
    {
        Free,
        Family,
        Family4g
    }

    public enum ShareRights
    {
        Read,
        Edit,
        Manage
    }

    /// <summary>
    /// Values follow declaration order from 0 and are compared with the icon byte from
    /// psynclib_get_link. A member added in the middle would shift every later value.
    /// </summary>
    public enum IconType : byte
    {
        Unknown,
        Image,
        Video,
        Audio,
        TXT,
        Archive,
        Doc,
        WPML,
        Xml,
        PAGES,
        KEYNOTE,
        NUMBERS,
        ODT,
        SHEET,
        PRESENTATION,
        Executable,
        Pdf,
        Html,
        Trash,
        Folder,
        Book,
        APK,
        DMG,
        VIRTUAL_FOLDER,
        CRYPTO_V1,
        CRYPTO_V2
    }
}

namespace WpfpCloud.Helpers
{
    public enum PErrorEnum : uint
    {
        P_OK = 0,
        P_PSYNC_NO_ERROR = 0
    }

    public enum PStatusEnum
    {
        Ready,
        Scanning,
        Paused,
        Stopped,
        Relocating,
        Relocated
    }

    /// <summary>
    /// LoadSync casts the library's sync type straight to this enum. TwoWay equals ToLocal |
    /// ToCloud.
    /// </summary>
    public enum SyncMode : uint
    {
        ToLocal = 1,
        ToCloud = 2,
        TwoWay = 3
    }

    /// <summary>
    /// The values are hours: OneWeek is 7 × 24.
    /// </summary>
    public enum RemindLaterEnum
    {
        Never = 0,
        OneHour = 1,
        OneDay = 24,
        OneWeek = 168
    }

    public enum BalloonTypeEnum
    {
        CopyLink,
        OpenLinkSettings
    }

    public enum LinkWindowEnum
    {
        PREVIEW,
        DOWNLOAD,
        UPLOAD
    }
}
