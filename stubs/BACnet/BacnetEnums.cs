// Stand-in for the BACnet stack (System.IO.BACnet), written from the callers in
// Dorrevia.MiniScada.Protocol.BACnet. Not the original library. The numbers are those of the
// BACnet standard (ASHRAE 135), so that the property definitions file and the wire agree.
namespace System.IO.BACnet
{
    public enum BacnetAddressTypes
    {
        None = 0,
        MSTP = 1
    }

    /// <summary>
    /// Application tag numbers of the standard; DESTINATION marks a constructed BACnetDestination
    /// value (recipient list entry), which has no application tag of its own.
    /// </summary>
    public enum BacnetApplicationTags
    {
        BACNET_APPLICATION_TAG_NULL = 0,
        BACNET_APPLICATION_TAG_BOOLEAN = 1,
        BACNET_APPLICATION_TAG_UNSIGNED_INT = 2,
        BACNET_APPLICATION_TAG_SIGNED_INT = 3,
        BACNET_APPLICATION_TAG_REAL = 4,
        BACNET_APPLICATION_TAG_DOUBLE = 5,
        BACNET_APPLICATION_TAG_OCTET_STRING = 6,
        BACNET_APPLICATION_TAG_CHARACTER_STRING = 7,
        BACNET_APPLICATION_TAG_BIT_STRING = 8,
        BACNET_APPLICATION_TAG_ENUMERATED = 9,
        BACNET_APPLICATION_TAG_DATE = 10,
        BACNET_APPLICATION_TAG_TIME = 11,
        BACNET_APPLICATION_TAG_OBJECT_ID = 12,
        BACNET_APPLICATION_TAG_DESTINATION = 100
    }

    public enum BacnetObjectTypes : uint
    {
        OBJECT_ANALOG_INPUT = 0,
        OBJECT_ANALOG_OUTPUT = 1,
        OBJECT_ANALOG_VALUE = 2,
        OBJECT_BINARY_VALUE = 5,
        OBJECT_DEVICE = 8,
        OBJECT_FILE = 10,
        OBJECT_NOTIFICATION_CLASS = 15,
        OBJECT_AVERAGING = 18,
        OBJECT_MULTI_STATE_VALUE = 19
    }

    public enum BacnetPropertyIds : uint
    {
        PROP_APDU_TIMEOUT = 11,
        PROP_APPLICATION_SOFTWARE_VERSION = 12,
        PROP_COV_INCREMENT = 22,
        PROP_DESCRIPTION = 28,
        PROP_FIRMWARE_REVISION = 44,
        PROP_LOCATION = 58,
        PROP_MODEL_NAME = 70,
        PROP_NUMBER_OF_APDU_RETRIES = 73,
        PROP_OBJECT_IDENTIFIER = 75,
        PROP_OBJECT_LIST = 76,
        PROP_OBJECT_NAME = 77,
        PROP_OBJECT_TYPE = 79,
        PROP_PRESENT_VALUE = 85,
        PROP_PROTOCOL_VERSION = 98,
        PROP_RECIPIENT_LIST = 102,
        PROP_SEGMENTATION_SUPPORTED = 107,
        PROP_SYSTEM_STATUS = 112,
        PROP_UNITS = 117,
        PROP_VENDOR_IDENTIFIER = 120,
        PROP_VENDOR_NAME = 121
    }

    public enum BacnetUnitsId : uint
    {
        UNITS_VOLTS = 5,
        UNITS_KILOWATT_HOURS = 19,
        UNITS_MILLIMETERS = 30,
        UNITS_KILOWATTS = 48,
        UNITS_DEGREES_CELSIUS = 62,
        UNITS_HOURS = 71,
        UNITS_MINUTES = 72,
        UNITS_SECONDS = 73,
        UNITS_NO_UNITS = 95,
        UNITS_PERCENT = 98,
        UNITS_LITERS_PER_HOUR = 136
    }

    public enum BacnetSegmentations
    {
        SEGMENTATION_BOTH = 0
    }

    public enum BacnetReinitializedStates
    {
        REINIT_COLDSTART = 0,
        REINIT_WARMSTART = 1
    }

    /// <summary>
    /// APDU type, the high nibble of the first APDU byte.
    /// </summary>
    public enum BacnetPduTypes : byte
    {
        PDU_TYPE_CONFIRMED_SERVICE_REQUEST = 0x00,
        PDU_TYPE_UNCONFIRMED_SERVICE_REQUEST = 0x10,
        PDU_TYPE_SIMPLE_ACK = 0x20,
        PDU_TYPE_COMPLEX_ACK = 0x30,
        PDU_TYPE_ERROR = 0x50,
        PDU_TYPE_REJECT = 0x60,
        PDU_TYPE_ABORT = 0x70
    }

    public enum BacnetConfirmedServices : byte
    {
        SERVICE_CONFIRMED_SUBSCRIBE_COV = 5,
        SERVICE_CONFIRMED_ATOMIC_WRITE_FILE = 7,
        SERVICE_CONFIRMED_READ_PROPERTY = 12,
        SERVICE_CONFIRMED_READ_PROP_MULTIPLE = 14,
        SERVICE_CONFIRMED_WRITE_PROPERTY = 15,
        SERVICE_CONFIRMED_WRITE_PROP_MULTIPLE = 16,
        SERVICE_CONFIRMED_REINITIALIZE_DEVICE = 20
    }

    public enum BacnetUnconfirmedServices : byte
    {
        SERVICE_UNCONFIRMED_I_AM = 0,
        SERVICE_UNCONFIRMED_COV_NOTIFICATION = 2,
        SERVICE_UNCONFIRMED_EVENT_NOTIFICATION = 3,
        SERVICE_UNCONFIRMED_WHO_IS = 8
    }

    /// <summary>
    /// Error class as received in an Error PDU; the number is kept as the device sent it.
    /// </summary>
    public enum BacnetErrorClasses : uint
    {
    }

    /// <summary>
    /// Error code as received in an Error PDU; the number is kept as the device sent it.
    /// </summary>
    public enum BacnetErrorCodes : uint
    {
    }

    public enum BacnetMaxSegments : byte
    {
        MAX_SEG0 = 0
    }

    public enum BacnetEventStates : uint
    {
        EVENT_STATE_NORMAL = 0,
        EVENT_STATE_FAULT = 1,
        EVENT_STATE_OFFNORMAL = 2
    }

    public enum BacnetNotifyTypes : uint
    {
        NOTIFY_ALARM = 0,
        NOTIFY_EVENT = 1,
        NOTIFY_ACK_NOTIFICATION = 2
    }
}
