/*
 * Wraps a device's HTTP API as static methods that each fill a URL template with the server and
 * arguments, send one request with Basic authentication, and return an int status, handing any
 * payload back through an out parameter. Public methods only pick the URL, verb and model type.
 * The private helpers do the transfer, turn JSON bodies into the DataContract models through
 * NORVAVANJsonTextSerializer, and map HTTP errors and {"sc": N} bodies onto the returned code.
 * Bulk data goes through a file cache: PostFile uploads a stream and gets back a path that a
 * second request names, and GetFile downloads by path. Calls share no state beyond constants.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Diagnostics;

namespace NORVAVAN.NetSDK {
   public sealed class NORVAVANNetSDK {
      // Constants.
      public const int OK = 200;
      /// <summary>
      /// Every public method returns OK on success. Otherwise the value is an HTTP status from the
      /// response, the "sc" from a JSON status body, or BadRequest. BadRequest also covers local
      /// failures such as timeouts, refused connections or unreadable bodies, so 400 alone does not
      /// tell a server rejection from a transport error.
      /// </summary>
      public const int BadRequest = 400;
      public const int NotFound = 404;
      public const int InternalServerError = 500;
      public const int BadGateway = 502;

      /// <summary>
      /// The strings that PutSensorCaliMode takes for the cali-mode endpoint.
      /// </summary>
      public const string CALI_MODE_AUTO = "auto";
      public const string CALI_MODE_MANUAL = "manual";

      /// <summary>
      /// Op strings for PostPeriPTZFocus, which sends them in a JSON body, and for
      /// PostPeriPTZFocus2, which puts them in the op query parameter.
      /// </summary>
      public const string PERI_PTZ_FOCUS_OP_FAR = "far";
      public const string PERI_PTZ_FOCUS_OP_NEAR = "near";

      /// <summary>
      /// Snapshot format selectors; SNAPSHOT_YUV420P names the planar 4:2:0 layout that
      /// ConvertYUV2RGB reads.
      /// </summary>
      public const int SNAPSHOT_RAW = 0;
      public const int SNAPSHOT_YUV420P = 1;

      /// <summary>
      /// Four-part versions in the same int[] shape as Device_FW.Version and AdminRecipe.Version,
      /// so they can be compared element by element.
      /// </summary>
      public static readonly int[] VERSION_3_1_0_0 = new int[] {3, 1, 0,  0};
      public static readonly int[] VERSION_3_1_0_36 = new int[] {3, 1, 0, 36};
      public static readonly int[] VERSION_4_0_0_0 = new int[] {4, 0, 0,  0};

      /// <summary>
      /// Chunk size in bytes for every copy loop that moves a response body into a MemoryStream or
      /// an upload stream into a request.
      /// </summary>
      public const int BUFFER_SIZE = 4096;
      /// <summary>
      /// HttpWebRequest.Timeout in milliseconds (60000 ms is 60 seconds), which bounds GetResponse
      /// and GetRequestStream. READ_WRITE_TIME_OUT bounds each read or write on the body streams.
      /// </summary>
      private const int TIME_OUT = 60000;
      private const int READ_WRITE_TIME_OUT = 60000;
      /// <summary>
      /// Rows give R, G and B; columns give the weights of Y, U and V. ConvertYUV2RGB adds Y
      /// directly and skips the zero weights, so only [0,2], [1,1], [1,2] and [2,1] are read. U and
      /// V are centred on 128 before weighting.
      /// </summary>
      private static readonly double[,] YUV2RGB_CONVERT_MATRIX = {{ 1, 0, 1.4022},
                                                                 { 1, -0.3456, -0.7145},
                                                                 { 1, 1.771, 0}};

      /// <summary>
      /// URL templates: {0} is the server and any {1} to {3} are arguments. All are inserted by
      /// string.Format without escaping, so labels and paths must already be URL-safe.
      /// </summary>
      private const string URL_ADMIN_INFO              = "http://{0}/admin/info";
      private const string URL_ADMIN_HSI               = "http://{0}/admin/hsi";
      private const string URL_ADMIN_SEALED            = "http://{0}/admin/sealed";
      private const string URL_ADMIN_SEAL              = "http://{0}/admin/seal";
      private const string URL_ADMIN_UNSEAL            = "http://{0}/admin/unseal";
      private const string URL_ADMIN_RECIPE            = "http://{0}/admin/recipe";
      private const string URL_ADMIN_MAX_FPS           = "http://{0}/admin/max-fps";
      private const string URL_ADMIN_BOOT_ID           = "http://{0}/admin/boot-id";
      private const string URL_ADMIN_IFACES_ETH0       = "http://{0}/admin/ifaces/eth0";
      private const string URL_ADMIN_CLIP              = "http://{0}/admin/clip";
      /// <summary>
      /// Points to the same AdminClip model as URL_ADMIN_CLIP, but under the recipe path; it is
      /// read by GetAdminClip_V31, and the caller chooses which path to ask.
      /// </summary>
      private const string URL_ADMIN_CLIP_V31          = "http://{0}/admin/recipe/sensor-clip";
      private const string URL_ADMIN_MAX_POINT_NUM     = "http://{0}/admin/recipe/max-point-num";
      private const string URL_ADMIN_MAX_REGION_NUM    = "http://{0}/admin/recipe/max-region-num";
      private const string URL_ADMIN_MAX_POLICY_NUM    = "http://{0}/admin/recipe/max-policy-num";
      private const string URL_ADMIN_MAX_PRI_NUM       = "http://{0}/admin/recipe/max-pri-num";
      private const string URL_ADMIN_MAX_SUB_NUM       = "http://{0}/admin/recipe/max-sub-num";
      private const string URL_ADMIN_MAX_RAW_NUM       = "http://{0}/admin/recipe/max-raw-num";
      private const string URL_ADMIN_MOTOR             = "http://{0}/admin/recipe/motor";
      private const string URL_ADMIN_CLOUD             = "http://{0}/admin/cloud";
      private const string URL_ADMIN_J_CONFIG          = "http://{0}/admin/jconfig";
      private const string URL_ADMIN_RESET             = "http://{0}/admin/reset";
      private const string URL_ADMIN_UPDATE            = "http://{0}/admin/update";
      private const string URL_ADMIN_WIPE_OUT          = "http://{0}/admin/wipe-out";
      /// <summary>
      /// Factory and restore share the reset path and differ only by a bare query flag. They go
      /// through Post, which reads a status body, while the plain reset goes through
      /// PostWithoutResponse.
      /// </summary>
      private const string URL_ADMIN_RESET_FACTORY     = "http://{0}/admin/reset?factory";
      private const string URL_ADMIN_RESET_RESTORE     = "http://{0}/admin/reset?restore";
      private const string URL_ADMIN_ROOTIFY           = "http://{0}/admin/rootify";
      private const string URL_ADMIN_CLOCK             = "http://{0}/admin/clock";

      private const string URL_SENSOR_COMMAND          = "http://{0}/sensor/command";
      private const string URL_SENSOR_LENS             = "http://{0}/sensor/lens";
      private const string URL_SENSOR_T_RANGE          = "http://{0}/sensor/t-range";
      private const string URL_SENSOR_J_CONFIG         = "http://{0}/sensor/jconfig";
      private const string URL_SENSOR_CURRENT_LUT_INDEX= "http://{0}/sensor/lut";
      private const string URL_SENSOR_LUTS             = "http://{0}/sensor/luts";
      private const string URL_SENSOR_LUT              = "http://{0}/sensor/luts/{1}";
      private const string URL_SENSOR_LUT_TABLE        = "http://{0}/sensor/luts/{1}?list";
      private const string URL_SENSOR_CALI             = "http://{0}/sensor/cali";
      private const string URL_SENSOR_DIMENSION        = "http://{0}/sensor/dimension";
      private const string URL_SENSOR_CALI_MODE        = "http://{0}/sensor/cali-mode";
      private const string URL_SENSOR_MIRROR           = "http://{0}/sensor/mirror";

      private const string URL_STREAM_VIDEO_RAW        = "http://{0}/stream/video/raw";
      private const string URL_STREAM_VIDEO_PRI        = "http://{0}/stream/video/pri";
      private const string URL_STREAM_VIDEO_SUB        = "http://{0}/stream/video/sub";

      private const string URL_ISP_INSTRUMENT_JCONFIG  = "http://{0}/isp/instrument/jconfig";
      private const string URL_ISP_T_MOTION_VALUES     = "http://{0}/isp/t-motion/values";
      /// <summary>
      /// x and y are pixel coordinates placed in the query; GetISPInstrumentT fills them from its
      /// int arguments.
      /// </summary>
      private const string URL_ISP_INSTRUMENT_T        = "http://{0}/isp/instrument/t?x={1}&y={2}";
      private const string URL_ISP_INSTRUMENT_MAX_POINT_NUM   = "http://{0}/isp/instrument/max-point-num";
      private const string URL_ISP_INSTRUMENT_MAX_REGION_NUM  = "http://{0}/isp/instrument/max-region-num";

      private const string URL_ISP_INSTRUMENT_OBJECTS          = "http://{0}/isp/instrument/objects";
      /// <summary>
      /// {1} is the label of a point or region. The Put methods take it from value.Label, so an
      /// object's label is also its key in the URL.
      /// </summary>
      private const string URL_ISP_INSTRUMENT_OBJECTS_POINT    = "http://{0}/isp/instrument/objects/points/{1}";
      private const string URL_ISP_INSTRUMENT_OBJECTS_REGION   = "http://{0}/isp/instrument/objects/regions/{1}";
      /// <summary>
      /// Collection paths without a label, targeted by DeleteISPInstrumentObjectsPoints and
      /// DeleteISPInstrumentObjectsRegions.
      /// </summary>
      private const string URL_ISP_INSTRUMENT_OBJECTS_POINTS   = "http://{0}/isp/instrument/objects/points";
      private const string URL_ISP_INSTRUMENT_OBJECTS_REGIONS  = "http://{0}/isp/instrument/objects/regions";
      /// <summary>
      /// This endpoint exchanges a FileCache path rather than the points themselves; the point list
      /// travels as a separate cached file.
      /// </summary>
      private const string URL_ISP_BADPOINTS           = "http://{0}/isp/badpoints";
      private const string URL_ISP_PTZ_AF              = "http://{0}/isp/af";
      private const string URL_ISP_SNAPSHOT            = "http://{0}/isp/snapshot";
      private const string URL_ISP_T_TRAY_PLT          = "http://{0}/isp/t-ray/plt";

      private const string URL_OSD_SNAPSHOT            = "http://{0}/osd/snapshot";

      private const string URL_PERI_PTZ_AF             = "http://{0}/peri/ptz/af";
      private const string URL_PERI_PTZ_FOCUS          = "http://{0}/peri/ptz/focus";
      private const string URL_PERI_PTZ_FOCUS_OLDC     = "http://{0}/peri/ptz/focus/oldc";
      /// <summary>
      /// Focus by query string: op is the focus op and step the amount, which PostPeriPTZFocus2
      /// fixes at 50.
      /// </summary>
      private const string URL_PERI_FOCUS              = "http://{0}/peri/focus?op={1}&step={2}";
      private const string URL_PERI_SERIAL_PORT        = "http://{0}/peri/serial-port";
      private const string URL_PERI_SERIAL_PORT_BAUDRATES = "http://{0}/peri/serial-port/baudrates";
      private const string URL_PERI_SERIAL_PORT_STOPBITS = "http://{0}/peri/serial-port/stopbits";
      private const string URL_PERI_SERIAL_PORT_PARITIES = "http://{0}/peri/serial-port/parities";
      /// <summary>
      /// These PTZ commands carry all their ints in the query and send no body.
      /// </summary>
      private const string URL_PERI_PTZ_MOVE           = "http://{0}/peri/ptz/move?id={1}&vx={2}&vy={3}";
      private const string URL_PERI_PTZ_SET            = "http://{0}/peri/ptz/set?id={1}&data={2}";
      private const string URL_PERI_PTZ_GOTO           = "http://{0}/peri/ptz/goto?id={1}&data={2}";
      private const string URL_PERI_PTZ_CLEAR          = "http://{0}/peri/ptz/clear?id={1}&data={2}";
      private const string URL_PERI_PTZ_STOP           = "http://{0}/peri/ptz/stop?id={1}";

      private const string URL_NUT_MAX_POLICY_NUM      = "http://{0}/nut/max-policy-num";

      private const string URL_FILE_PATH         = "http://{0}{1}";
      /// <summary>
      /// Upload target for PostFile; the reply names the path under which the file was cached.
      /// </summary>
      private const string URL_FILE_FOLDER             = "http://{0}/file/cache";

      private const string URL_WD_STATUS               = "http://{0}/wd/status";
      private const string URL_WD_WMR                  = "http://{0}/wd/wmr";

      // Response models.
      [DataContract]
      private class StatusCode {
         /// <summary>
         /// Shape of a bare status body {"sc": N}. Every helper falls back to it when a body is not
         /// the expected model and returns SC as the call's result. SC is marked required so that
         /// objects lacking "sc" are not taken for a status.
         /// </summary>
         [DataMember(Name = "sc", IsRequired = true)]
         public int SC;

         /// <summary>
         /// Instances built in code start at OK.
         /// </summary>
         public StatusCode() {
            SC = OK;
         }
      }

      /// <summary>
      /// Firmware identity nested in AdminInfo. Version uses the int[] shape of the VERSION_
      /// constants, and Tag is the only optional member.
      /// </summary>
      [DataContract]
      public class Device_FW {
         [DataMember(Name = "name", IsRequired = true)]
         public string Name;
         [DataMember(Name = "version", IsRequired = true)]
         public int[] Version;
         [DataMember(Name = "build", IsRequired = true)]
         public string Build;
         [DataMember(Name = "tag")]
         public string Tag;
      }

      /// <summary>
      /// Reply of GetAdminInfo. Only device-fw is required, so any other key the device leaves out
      /// stays null or 0.
      /// </summary>
      [DataContract]
      public class AdminInfo {
         [DataMember(Name = "create-date")]
         public string Create_Date;
         [DataMember(Name = "device-fw", IsRequired = true)]
         public Device_FW Device_FW;
         [DataMember(Name = "device-id")]
         public string Device_ID;
         [DataMember(Name = "device-model")]
         public string Device_Model;
         [DataMember(Name = "device-sn0")]
         public string Device_SN0;
         [DataMember(Name = "device-sn1")]
         public string Device_SN1;
         [DataMember(Name = "device-tag0")]
         public string Device_Tag0;
         [DataMember(Name = "device-tag1")]
         public string Device_Tag1;
         [DataMember(Name = "device-tag2")]
         public string Device_Tag2;
         [DataMember(Name = "device-version")]
         public string Device_Version;
         [DataMember(Name = "fpga")]
         public string FPGA;
         [DataMember(Name = "fpga-version")]
         public string FPGA_Version;
         [DataMember(Name = "hardware")]
         public string Hardware;
         [DataMember(Name = "hardware-version")]
         public string Hardware_Version;
         [DataMember(Name = "modify-date")]
         public string Modify_Date;
         [DataMember(Name = "seal-date")]
         public string Seal_Date;
         [DataMember(Name = "sensor")]
         public string Sensor;
         [DataMember(Name = "sensor-sn")]
         public string Sensor_SN;
         [DataMember(Name = "update-counter")]
         public int Update_Counter;
      }

      /// <summary>
      /// One of several bodies that PutAdminHSI can send to the same admin/hsi URL, with the
      /// overload picked by argument type. This shape adds recipe-file but has no sensor-clip,
      /// motor or per-stream limits.
      /// </summary>
      [DataContract]
      public class AdminHSI_V31 {
         [DataMember(Name = "device-model", IsRequired = true)]
         public string Device_Model;
         [DataMember(Name = "device-version", IsRequired = true)]
         public string Device_Version;
         [DataMember(Name = "device-sn0", IsRequired = true)]
         public string Device_SN0;
         [DataMember(Name = "device-sn1", IsRequired = true)]
         public string Device_SN1;
         [DataMember(Name = "device-tag0", IsRequired = true)]
         public string Device_Tag0;
         [DataMember(Name = "device-tag1", IsRequired = true)]
         public string Device_Tag1;
         [DataMember(Name = "device-tag2", IsRequired = true)]
         public string Device_Tag2;
         [DataMember(Name = "hardware", IsRequired = true)]
         public string Hardware;
         [DataMember(Name = "hardware-version", IsRequired = true)]
         public string Hardware_Version;
         [DataMember(Name = "sensor", IsRequired = true)]
         public string Sensor;
         [DataMember(Name = "sensor-sn", IsRequired = true)]
         public string Sensor_SN;
         [DataMember(Name = "recipe", IsRequired = true)]
         public string Recipe;
         [DataMember(Name = "recipe-file", IsRequired = true)]
         public string Recipe_File;
         [DataMember(Name = "max-fps", IsRequired = true)]
         public int Max_FPS;
         [DataMember(Name = "modify-date", IsRequired = true)]
         public string Modify_Date;
      }

      /// <summary>
      /// Fullest admin/hsi body: every key is required, including the nested sensor-clip, the motor
      /// value and all max counts.
      /// </summary>
      [DataContract]
      public class AdminHSI {
         [DataMember(Name = "device-model", IsRequired = true)]
         public string Device_Model;
         [DataMember(Name = "device-version", IsRequired = true)]
         public string Device_Version;
         [DataMember(Name = "device-sn0", IsRequired = true)]
         public string Device_SN0;
         [DataMember(Name = "device-sn1", IsRequired = true)]
         public string Device_SN1;
         [DataMember(Name = "device-tag0", IsRequired = true)]
         public string Device_Tag0;
         [DataMember(Name = "device-tag1", IsRequired = true)]
         public string Device_Tag1;
         [DataMember(Name = "device-tag2", IsRequired = true)]
         public string Device_Tag2;
         [DataMember(Name = "hardware", IsRequired = true)]
         public string Hardware;
         [DataMember(Name = "hardware-version", IsRequired = true)]
         public string Hardware_Version;
         [DataMember(Name = "sensor", IsRequired = true)]
         public string Sensor;
         [DataMember(Name = "sensor-sn", IsRequired = true)]
         public string Sensor_SN;
         [DataMember(Name = "recipe", IsRequired = true)]
         public string Recipe;
         [DataMember(Name = "sensor-clip", IsRequired = true)]
         public AdminClip Sensor_Clip;
         [DataMember(Name = "motor", IsRequired = true)]
         public int Motor;
         [DataMember(Name = "max-fps", IsRequired = true)]
         public int Max_FPS;
         [DataMember(Name = "max-pri-num", IsRequired = true)]
         public int Max_Pri_Num;
         [DataMember(Name = "max-sub-num", IsRequired = true)]
         public int Max_Sub_Num;
         [DataMember(Name = "max-raw-num", IsRequired = true)]
         public int Max_Raw_Num;
         [DataMember(Name = "max-policy-num", IsRequired = true)]
         public int Max_Policy_Num;
         [DataMember(Name = "max-point-num", IsRequired = true)]
         public int Max_Point_Num;
         [DataMember(Name = "max-region-num", IsRequired = true)]
         public int Max_Region_Num;
         [DataMember(Name = "modify-date", IsRequired = true)]
         public string Modify_Date;
      }

      /// <summary>
      /// Same keys as AdminHSI except motor, so a PUT with this type leaves that key out of the
      /// body.
      /// </summary>
      [DataContract]
      public class AdminHSI__Motor {
         [DataMember(Name = "device-model", IsRequired = true)]
         public string Device_Model;
         [DataMember(Name = "device-version", IsRequired = true)]
         public string Device_Version;
         [DataMember(Name = "device-sn0", IsRequired = true)]
         public string Device_SN0;
         [DataMember(Name = "device-sn1", IsRequired = true)]
         public string Device_SN1;
         [DataMember(Name = "device-tag0", IsRequired = true)]
         public string Device_Tag0;
         [DataMember(Name = "device-tag1", IsRequired = true)]
         public string Device_Tag1;
         [DataMember(Name = "device-tag2", IsRequired = true)]
         public string Device_Tag2;
         [DataMember(Name = "hardware", IsRequired = true)]
         public string Hardware;
         [DataMember(Name = "hardware-version", IsRequired = true)]
         public string Hardware_Version;
         [DataMember(Name = "sensor", IsRequired = true)]
         public string Sensor;
         [DataMember(Name = "sensor-sn", IsRequired = true)]
         public string Sensor_SN;
         [DataMember(Name = "recipe", IsRequired = true)]
         public string Recipe;
         [DataMember(Name = "sensor-clip", IsRequired = true)]
         public AdminClip Sensor_Clip;
         [DataMember(Name = "max-fps", IsRequired = true)]
         public int Max_FPS;
         [DataMember(Name = "max-pri-num", IsRequired = true)]
         public int Max_Pri_Num;
         [DataMember(Name = "max-sub-num", IsRequired = true)]
         public int Max_Sub_Num;
         [DataMember(Name = "max-raw-num", IsRequired = true)]
         public int Max_Raw_Num;
         [DataMember(Name = "max-policy-num", IsRequired = true)]
         public int Max_Policy_Num;
         [DataMember(Name = "max-point-num", IsRequired = true)]
         public int Max_Point_Num;
         [DataMember(Name = "max-region-num", IsRequired = true)]
         public int Max_Region_Num;
         [DataMember(Name = "modify-date", IsRequired = true)]
         public string Modify_Date;
      }

      /// <summary>
      /// Single-key body, so a PUT with it sends only max-raw-num.
      /// </summary>
      [DataContract]
      public class AdminHSI_Max_Raw_Num {
         [DataMember(Name = "max-raw-num", IsRequired = true)]
         public int Max_Raw_Num;
      }

      /// <summary>
      /// Sent by PutAdminDevice_ID, which also targets admin/hsi rather than a separate URL.
      /// </summary>
      [DataContract]
      public class AdminDevice_ID {
         [DataMember(Name = "device-id", IsRequired = true)]
         public string Device_ID;
         [DataMember(Name = "create-date", IsRequired = true)]
         public string Create_Date;
         [DataMember(Name = "recipe", IsRequired = true)]
         public string Recipe;
      }

      /// <summary>
      /// Body of PostAdminSeal; the date travels as a plain string, and no format is checked here.
      /// </summary>
      [DataContract]
      public class AdminSeal {
         [DataMember(Name = "seal-date", IsRequired = true)]
         public string Seal_Date;
      }

      /// <summary>
      /// Reply of GetAdminIFacesEth0. No key is required, and DNS and gateway come as arrays.
      /// </summary>
      [DataContract]
      public class AdminIFacesEth0 {
         [DataMember(Name = "dhcp")]
         public bool DHCP;
         [DataMember(Name = "dns")]
         public string[] DNS;
         [DataMember(Name = "gateway")]
         public string[] Gateway;
         [DataMember(Name = "ip")]
         public string IP;
         [DataMember(Name = "ipv6")]
         public string IPv6;
         [DataMember(Name = "mac")]
         public string MAC;
         [DataMember(Name = "netmask")]
         public string Netmask;
      }

      /// <summary>
      /// Write shape for eth0, sent by PutAdminIFacesEth0: the read shape's keys without ipv6 and
      /// mac, all required.
      /// </summary>
      [DataContract]
      public class AdminIFacesEth0__IPV6__MAC {
         [DataMember(Name = "dhcp", IsRequired = true)]
         public bool DHCP;
         [DataMember(Name = "dns", IsRequired = true)]
         public string[] DNS;
         [DataMember(Name = "gateway", IsRequired = true)]
         public string[] Gateway;
         [DataMember(Name = "ip", IsRequired = true)]
         public string IP;
         [DataMember(Name = "netmask", IsRequired = true)]
         public string Netmask;
      }

      /// <summary>
      /// Parsed form of the recipe reply for the second GetAdminRecipe overload; the first overload
      /// returns the same URL's body as a string.
      /// </summary>
      [DataContract]
      public class AdminRecipe {
         [DataMember(Name = "build", IsRequired = true)]
         public string Build;
         [DataMember(Name = "name", IsRequired = true)]
         public string Name;
         [DataMember(Name = "tag")]
         public string Tag;
         [DataMember(Name = "version", IsRequired = true)]
         public int[] Version;
      }

      /// <summary>
      /// Request of PostSensorCommand: cmd0, cmd1 and data are required strings, and timeout is
      /// optional.
      /// </summary>
      [DataContract]
      public class SensorCommand {
         [DataMember(Name = "cmd0", IsRequired = true)]
         public string CMD0;
         [DataMember(Name = "cmd1", IsRequired = true)]
         public string CMD1;
         [DataMember(Name = "data", IsRequired = true)]
         public string Data;
         [DataMember(Name = "timeout")]
         public int Timeout;
      }

      /// <summary>
      /// The same command without the timeout key, for the overload whose body should not carry it.
      /// </summary>
      [DataContract]
      public class SensorCommand__Timeout {
         [DataMember(Name = "cmd0", IsRequired = true)]
         public string CMD0;
         [DataMember(Name = "cmd1", IsRequired = true)]
         public string CMD1;
         [DataMember(Name = "data", IsRequired = true)]
         public string Data;
      }

      /// <summary>
      /// Reply of PostSensorCommand: status is required and data may be absent. The required status
      /// is what stops a bare {"sc": N} body from matching this type.
      /// </summary>
      [DataContract]
      public class SensorData {
         [DataMember(Name = "data")]
         public string Data;
         [DataMember(Name = "status", IsRequired = true)]
         public string Status;
      }

      /// <summary>
      /// One lens entry; GetSensorLens and PutSensorLens move whole arrays of these.
      /// </summary>
      [DataContract]
      public class SensorLens {
         [DataMember(Name = "model", IsRequired = true)]
         public string Model;
      }

      /// <summary>
      /// A high/low float pair; the t-range endpoints move arrays of these.
      /// </summary>
      [DataContract]
      public class SensorT_Range {
         [DataMember(Name = "high", IsRequired = true)]
         public float High;
         [DataMember(Name = "low", IsRequired = true)]
         public float Low;
      }

      /// <summary>
      /// Both selections at once. The two single-key types below let PutSensorJConfig change one
      /// selection without sending the other.
      /// </summary>
      [DataContract]
      public class SensorJConfig {
         [DataMember(Name = "selected-lens", IsRequired = true)]
         public int Selected_Lens;
         [DataMember(Name = "selected-t-range", IsRequired = true)]
         public int Selected_T_Range;
      }

      [DataContract]
      public class SensorJConfig_Selected_Lens {
         [DataMember(Name = "selected-lens", IsRequired = true)]
         public int Selected_Lens;
      }

      [DataContract]
      public class SensorJConfig_Selected_T_Range {
         [DataMember(Name = "selected-t-range", IsRequired = true)]
         public int Selected_T_Range;
      }

      /// <summary>
      /// One row of a LUT table: r is an unsigned 16-bit value and t a float.
      /// </summary>
      [DataContract]
      public class SensorLUTItem {
         [DataMember(Name = "r", IsRequired = true)]
         public UInt16 R;
         [DataMember(Name = "t", IsRequired = true)]
         public float T;
      }

      /// <summary>
      /// LUT descriptor naming a lens and a t-range by int. GetSensorLUTs returns all of them, and
      /// GetSensorLUT returns one by index.
      /// </summary>
      [DataContract]
      public class SensorLUT {
         [DataMember(Name = "lens", IsRequired = true)]
         public int Lens;
         [DataMember(Name = "t-range", IsRequired = true)]
         public int T_Range;
      }

      /// <summary>
      /// No key is required, which makes this one of the types that Get&lt;T&gt; must screen with
      /// IsStatusCode before parsing.
      /// </summary>
      [DataContract]
      public class ISPInstrumentJconfig {
         [DataMember(Name = "ambient-t")]
         public float Ambient_T;
         [DataMember(Name = "distance")]
         public float Distance;
         [DataMember(Name = "emissivity")]
         public float Emissivity;
         [DataMember(Name = "reflect-t")]
         public float Reflect_T;
         [DataMember(Name = "rh")]
         public float RH;
         [DataMember(Name = "lens-t")]
         public float Lens_T;
         [DataMember(Name = "lens-transmissivity")]
         public float Lens_Transmissivity;
         [DataMember(Name = "offset")]
         public float Offset;
      }

      /// <summary>
      /// Reply of GetISPTMonitonValues: a max item and a min item, each with a position, an r value
      /// and a t value.
      /// </summary>
      [DataContract]
      public class ISPTMotionValues {
         [DataMember(Name = "max", IsRequired = true)]
         public ISPTMotionItem Max;
         [DataMember(Name = "min", IsRequired = true)]
         public ISPTMotionItem Min;
      }

      /// <summary>
      /// x and y are unsigned 16-bit pixel coordinates; r is a 16-bit value alongside the float t.
      /// </summary>
      [DataContract]
      public class ISPTMotionItem {
         [DataMember(Name = "r", IsRequired = true)]
         public UInt16 R;
         [DataMember(Name = "t", IsRequired = true)]
         public float T;
         [DataMember(Name = "x", IsRequired = true)]
         public UInt16 X;
         [DataMember(Name = "y", IsRequired = true)]
         public UInt16 Y;
      }

      /// <summary>
      /// Reply for one pixel from GetISPInstrumentT.
      /// </summary>
      [DataContract]
      public class ISPInstrumentT {
         [DataMember(Name = "raw", IsRequired = true)]
         public UInt16 Raw;
         [DataMember(Name = "t", IsRequired = true)]
         public float T;
      }

      /// <summary>
      /// One bad point by coordinates. Arrays of these travel as a cached JSON file, not in a
      /// request body.
      /// </summary>
      [DataContract]
      public class ISPBadPoints {
         [DataMember(Name = "x", IsRequired = true)]
         public int X;
         [DataMember(Name = "y", IsRequired = true)]
         public int Y;
      }

      [DataContract]
      public class SensorDimension {
         [DataMember(Name = "h", IsRequired = true)]
         public int H;
         [DataMember(Name = "w", IsRequired = true)]
         public int W;
      }

      /// <summary>
      /// Horizontal and vertical flags, both required and read or written together.
      /// </summary>
      [DataContract]
      public class SensorMirror {
         [DataMember(Name = "h", IsRequired = true)]
         public bool H;
         [DataMember(Name = "v", IsRequired = true)]
         public bool V;
      }

      /// <summary>
      /// Height and width pair returned by both clip getters and nested in AdminHSI and
      /// AdminHSI__Motor.
      /// </summary>
      [DataContract]
      public class AdminClip {
         [DataMember(Name = "h", IsRequired = true)]
         public int H;
         [DataMember(Name = "w", IsRequired = true)]
         public int W;
      }

      /// <summary>
      /// Cloud endpoint settings nested in AdminCloud; all four keys are required.
      /// </summary>
      [DataContract]
      public class MS {
         [DataMember(Name = "domain", IsRequired = true)]
         public string Domain;
         [DataMember(Name = "link", IsRequired = true)]
         public string Link;
         [DataMember(Name = "path", IsRequired = true)]
         public string Path;
         [DataMember(Name = "port", IsRequired = true)]
         public int Port;
      }

      /// <summary>
      /// Link and port only, the element shape used by admin jconfig.
      /// </summary>
      [DataContract]
      public class MS_Link_Port {
         [DataMember(Name = "link", IsRequired = true)]
         public string Link;
         [DataMember(Name = "port", IsRequired = true)]
         public int Port;
      }

      [DataContract]
      public class AdminCloud {
         [DataMember(Name = "ms", IsRequired = true)]
         public MS MS;
      }

      /// <summary>
      /// Read shape of admin jconfig: a failout int plus an array of links.
      /// </summary>
      [DataContract]
      public class AdminJConfig_GET {
         [DataMember(Name = "failout", IsRequired = true)]
         public int FailOut;
         [DataMember(Name = "ms", IsRequired = true)]
         public MS_Link_Port[] MS;
      }

      /// <summary>
      /// Write shape with a single link object; the PutAdminJConfig overload is chosen by argument
      /// type.
      /// </summary>
      [DataContract]
      public class AdminJConfig_PUT {
         [DataMember(Name = "ms", IsRequired = true)]
         public MS_Link_Port MS;
      }

      /// <summary>
      /// Write shape with an array of links, matching the read shape's ms key.
      /// </summary>
      [DataContract]
      public class AdminJConfig_PUT_V31 {
         [DataMember(Name = "ms", IsRequired = true)]
         public MS_Link_Port[] MS;
      }

      /// <summary>
      /// Pixel position, used alone for points and as the vertex list of region polygons.
      /// </summary>
      [DataContract]
      public class Pos {
         [DataMember(Name = "x", IsRequired = true)]
         public int X;
         [DataMember(Name = "y", IsRequired = true)]
         public int Y;
      }

      /// <summary>
      /// Full point object: pos is required and the other keys are optional. Label doubles as the
      /// URL key in the Put and Get calls.
      /// </summary>
      [DataContract]
      public class ISPInstrumentObjectsPoint {
         [DataMember(Name = "pos", IsRequired = true)]
         public Pos Point;
         [DataMember(Name = "emission")]
         public float Emission;
         [DataMember(Name = "reflect-t")]
         public float Reflect_T;
         [DataMember(Name = "distance")]
         public float Distance;
         [DataMember(Name = "offset")]
         public float Offset;
         [DataMember(Name = "osd-visible")]
         public bool OSD_Visible;
         [DataMember(Name = "api-visible")]
         public bool API_Visible;
         [DataMember(Name = "label")]
         public string Label;
         [DataMember(Name = "mb-slot")]
         public int MB_slot;
      }

      /// <summary>
      /// Subset body for a point PUT, carrying only position, emission, osd-visible and label.
      /// </summary>
      [DataContract]
      public class ISPInstrumentObjectsPoint_Emission {
         [DataMember(Name = "pos", IsRequired = true)]
         public Pos Point;
         [DataMember(Name = "emission")]
         public float Emission;
         [DataMember(Name = "osd-visible")]
         public bool OSD_Visible;
         [DataMember(Name = "label")]
         public string Label;
      }

      /// <summary>
      /// Region object whose polygon is a list of Pos vertices; otherwise it has the same keys as a
      /// point.
      /// </summary>
      [DataContract]
      public class ISPInstrumentObjectsRegion {
         [DataMember(Name = "polygon", IsRequired = true)]
         public Pos[] Polygon;
         [DataMember(Name = "emission")]
         public float Emission;
         [DataMember(Name = "reflect-t")]
         public float Reflect_T;
         [DataMember(Name = "distance")]
         public float Distance;
         [DataMember(Name = "offset")]
         public float Offset;
         [DataMember(Name = "osd-visible")]
         public bool OSD_Visible;
         [DataMember(Name = "api-visible")]
         public bool API_Visible;
         [DataMember(Name = "label")]
         public string Label;
         [DataMember(Name = "mb-slot")]
         public int MB_slot;
      }

      /// <summary>
      /// Subset body for a region PUT, parallel to ISPInstrumentObjectsPoint_Emission.
      /// </summary>
      [DataContract]
      public class ISPInstrumentObjectsRegion_Emission {
         [DataMember(Name = "polygon", IsRequired = true)]
         public Pos[] Polygon;
         [DataMember(Name = "emission")]
         public float Emission;
         [DataMember(Name = "osd-visible")]
         public bool OSD_Visible;
         [DataMember(Name = "label")]
         public string Label;
      }

      /// <summary>
      /// Palette name with an inverse flag, read by GetISPTTrayPlt.
      /// </summary>
      [DataContract]
      public class ISPTTrayPlt {
         [DataMember(Name = "inverse", IsRequired = true)]
         public bool Inverse;
         [DataMember(Name = "name", IsRequired = true)]
         public string Name;
      }

      /// <summary>
      /// Raw stream settings as read, with no key required. Only fps can be written, through
      /// StreamVideoRaw_FPS.
      /// </summary>
      [DataContract]
      public class StreamVideoRaw {
         [DataMember(Name = "fps")]
         public float FPS;
         [DataMember(Name = "width")]
         public int Width;
         [DataMember(Name = "height")]
         public int Height;
         [DataMember(Name = "pixel-format")]
         public string Pixel_Format;
         [DataMember(Name = "max-packet-size")]
         public int Max_Packet_Size;
         [DataMember(Name = "max-fps")]
         public int Max_FPS;
         [DataMember(Name = "max-connection-num")]
         public int Max_Connection_Num;
      }

      [DataContract]
      public class StreamVideoRaw_FPS {
         [DataMember(Name = "fps", IsRequired = true)]
         public float FPS;
      }

      /// <summary>
      /// Primary stream settings; the write side sends only bitrate, through
      /// StreamVideoPri_BitRate.
      /// </summary>
      [DataContract]
      public class StreamVideoPri {
         [DataMember(Name = "bitrate")]
         public int Bitrate;
         [DataMember(Name = "connections", IsRequired = true)]
         public int Connections;
         [DataMember(Name = "width", IsRequired = true)]
         public int Width;
         [DataMember(Name = "height", IsRequired = true)]
         public int Height;
         [DataMember(Name = "pixel-format", IsRequired = true)]
         public string Pixel_Format;
         [DataMember(Name = "max-bitrate")]
         public int Max_BitRate;
         [DataMember(Name = "max-packet-size", IsRequired = true)]
         public int Max_Packet_Size;
         [DataMember(Name = "max-connection-num", IsRequired = true)]
         public int Max_Connection_Num;
      }

      [DataContract]
      public class StreamVideoPri_BitRate {
         [DataMember(Name = "bitrate", IsRequired = true)]
         public int BitRate;
      }

      /// <summary>
      /// Sub stream settings, with the same keys as the primary stream.
      /// </summary>
      [DataContract]
      public class StreamVideoSub {
         [DataMember(Name = "bitrate")]
         public int Bitrate;
         [DataMember(Name = "connections", IsRequired = true)]
         public int Connections;
         [DataMember(Name = "width", IsRequired = true)]
         public int Width;
         [DataMember(Name = "height", IsRequired = true)]
         public int Height;
         [DataMember(Name = "pixel-format", IsRequired = true)]
         public string Pixel_Format;
         [DataMember(Name = "max-bitrate")]
         public int Max_BitRate;
         [DataMember(Name = "max-packet-size", IsRequired = true)]
         public int Max_Packet_Size;
         [DataMember(Name = "max-connection-num", IsRequired = true)]
         public int Max_Connection_Num;
      }

      [DataContract]
      public class StreamVideoSub_BitRate {
         [DataMember(Name = "bitrate", IsRequired = true)]
         public int BitRate;
      }

      /// <summary>
      /// Body that PostPeriPTZFocus builds with chn 0 and step 50.
      /// </summary>
      [DataContract]
      public class PeriPTZFocus {
         [DataMember(Name = "chn", IsRequired = true)]
         public int CHN;
         [DataMember(Name = "step", IsRequired = true)]
         public int Step;
         [DataMember(Name = "op", IsRequired = true)]
         public string OP;
      }

      /// <summary>
      /// Four ints that the OLDC focus calls read and write as a whole.
      /// </summary>
      [DataContract]
      public class PeriPTZFocusOLDC {
         [DataMember(Name = "chn", IsRequired = true)]
         public int CHN;
         [DataMember(Name = "culling", IsRequired = true)]
         public int Culling;
         [DataMember(Name = "fine", IsRequired = true)]
         public int Fine;
         [DataMember(Name = "full", IsRequired = true)]
         public int Full;
      }

      /// <summary>
      /// Serial-port settings with every key required: parity and stopbit are strings, and the rest
      /// are ints and a bool.
      /// </summary>
      [DataContract]
      public class PeriPTZSerialPort {
         [DataMember(Name = "baudrate" , IsRequired = true)]
         public int BaudRate;
         [DataMember(Name = "command-gap" , IsRequired = true)]
         public int CommandGap;
         [DataMember(Name = "csize" , IsRequired = true)]
         public int CSize;
         [DataMember(Name = "modbus-address" , IsRequired = true)]
         public int ModbusAddress;
         [DataMember(Name = "modbus-slave" , IsRequired = true)]
         public bool ModbusSlave;
         [DataMember(Name = "parity" , IsRequired = true)]
         public string Parity;
         [DataMember(Name = "stopbit" , IsRequired = true)]
         public string StopBit;
      }

      /// <summary>
      /// Cache reference returned by PostFile and by the endpoints that hand data off as a file.
      /// Path is appended to the server to download it.
      /// </summary>
      [DataContract]
      public class FileCache {
         [DataMember(Name = "path", IsRequired = true)]
         public string Path;
      }

      /// <summary>
      /// Watchdog entry with a state string; ToString pads the fields into fixed columns.
      /// </summary>
      [DataContract]
      public class StatusItem1 {
         [DataMember(Name = "fsm" , IsRequired = true)]
         public string FSM;
         [DataMember(Name = "idle" , IsRequired = true)]
         public int Idle;
         [DataMember(Name = "loss" , IsRequired = true)]
         public int Loss;
         [DataMember(Name = "port" , IsRequired = true)]
         public int Port;

         /// <summary>
         /// Pads each field to a fixed width. For example, FSM "run", Idle 3, Loss 0 and Port 80
         /// give "fsm:run;   idle:3; loss:0; port:80". A value longer than its width pushes later
         /// columns right rather than being cut.
         /// </summary>
         public override string ToString() {
            return string.Format("{0,-11}", "fsm:" + FSM + ";") +
                   string.Format("{0,-8}", "idle:" + Idle + ";") +
                   string.Format("{0,-8}", "loss:" + Loss + ";") +
                   "port:" + Port;
         }
      }

      /// <summary>
      /// Entry without fsm. ToString pads 11 blanks in its place so the idle, loss and port columns
      /// line up with StatusItem1 rows.
      /// </summary>
      [DataContract]
      public class StatusItem2 {
         [DataMember(Name = "idle" , IsRequired = true)]
         public int Idle;
         [DataMember(Name = "loss" , IsRequired = true)]
         public int Loss;
         [DataMember(Name = "port" , IsRequired = true)]
         public int Port;

         public override string ToString() {
            return string.Format("{0,-11}", string.Empty) +
                   string.Format("{0,-8}", "idle:" + Idle + ";") +
                   string.Format("{0,-8}", "loss:" + Loss + ";") +
                   "port:" + Port;
         }
      }

      /// <summary>
      /// Watchdog status with one entry per service key; uploader is the only optional key.
      /// </summary>
      [DataContract]
      public class WDStatus {
         [DataMember(Name = "admin" , IsRequired = true)]
         public StatusItem1 Admin;
         [DataMember(Name = "isp" , IsRequired = true)]
         public StatusItem1 ISP;
         [DataMember(Name = "keep-alive" , IsRequired = true)]
         public int KeepAlive;
         [DataMember(Name = "nut" , IsRequired = true)]
         public StatusItem2 NUT;
         [DataMember(Name = "osd" , IsRequired = true)]
         public StatusItem1 OSD;
         [DataMember(Name = "peri" , IsRequired = true)]
         public StatusItem1 Peri;
         [DataMember(Name = "sensor" , IsRequired = true)]
         public StatusItem1 Sensor;
         [DataMember(Name = "stream" , IsRequired = true)]
         public StatusItem1 Stream;
         [DataMember(Name = "uploader")]
         public StatusItem1 Uploader;
         [DataMember(Name = "wd" , IsRequired = true)]
         public StatusItem2 WD;

         /// <summary>
         /// Builds one CRLF-separated line per key, each label padded to 11 characters, as in
         /// "admin:     fsm:run;   idle:3; ...". The last line has no trailing CRLF.
         /// </summary>
         public override string ToString() {
            string retVal = string.Empty;
            retVal += string.Format("{0,-11}", "admin:") + Admin + "\r\n";
            retVal += string.Format("{0,-11}", "isp:") + ISP + "\r\n";
            retVal += string.Format("{0,-11}", "keep-alive:") + KeepAlive + "\r\n";
            retVal += string.Format("{0,-11}", "nut:") + NUT + "\r\n";
            retVal += string.Format("{0,-11}", "osd:") + OSD + "\r\n";
            retVal += string.Format("{0,-11}", "peri:") + Peri + "\r\n";
            retVal += string.Format("{0,-11}", "sensor:") + Sensor + "\r\n";
            retVal += string.Format("{0,-11}", "stream:") + Stream + "\r\n";
            // Uploader may be absent from the reply, so its line is written only when present. A
            // null entry under any other key would print as an empty tail after its label.
            if (Uploader != null) {
               retVal += string.Format("{0,-11}", "uploader:") + Uploader + "\r\n";
            }
            retVal += string.Format("{0,-11}", "wd:") + WD;
            
            return retVal;
         }
      }
      // C# SDK APIs.
      public static int GetAdminInfo(string server, string username, string password, out AdminInfo value) {
         // Each wrapper below fills a template and forwards to one helper, whose return becomes
         // the wrapper's return. Out values keep the helper's default when the call fails.
         return Get(string.Format(URL_ADMIN_INFO, server), username, password, out value);
      }

      /// <summary>
      /// Sends AdminDevice_ID to the admin/hsi URL, the same one PutAdminHSI uses.
      /// </summary>
      public static int PutAdminDevice_ID(string server, string username, string password, AdminDevice_ID value) {
         return Put(string.Format(URL_ADMIN_HSI, server), username, password, value);
      }

      /// <summary>
      /// The four PutAdminHSI overloads differ only by body type. C# picks the one matching the
      /// argument, and each serializes its own key set.
      /// </summary>
      public static int PutAdminHSI(string server, string username, string password, AdminHSI value) {
         return Put(string.Format(URL_ADMIN_HSI, server), username, password, value);
      }

      public static int PutAdminHSI(string server, string username, string password, AdminHSI__Motor value) {
         return Put(string.Format(URL_ADMIN_HSI, server), username, password, value);
      }

      public static int PutAdminHSI(string server, string username, string password, AdminHSI_Max_Raw_Num value) {
         return Put(string.Format(URL_ADMIN_HSI, server), username, password, value);
      }

      public static int PutAdminHSI(string server, string username, string password, AdminHSI_V31 value) {
         return Put(string.Format(URL_ADMIN_HSI, server), username, password, value);
      }

      /// <summary>
      /// Get&lt;bool&gt; parses the body as JSON true or false; an empty body returns OK with value
      /// false.
      /// </summary>
      public static int GetAdminSealed(string server, string username, string password, out bool value) {
         return Get(string.Format(URL_ADMIN_SEALED, server), username, password, out value);
      }

      /// <summary>
      /// POST with a JSON body; a reply body, if any, is read as a status object.
      /// </summary>
      public static int PostAdminSeal(string server, string username, string password, AdminSeal value) {
         return Post(string.Format(URL_ADMIN_SEAL, server), username, password, value);
      }

      /// <summary>
      /// POST with an empty body.
      /// </summary>
      public static int PostAdminUnseal(string server, string username, string password) {
         return Post(string.Format(URL_ADMIN_UNSEAL, server), username, password);
      }

      /// <summary>
      /// Calls Get&lt;string&gt; explicitly, so the body is parsed as a JSON string. Without the
      /// type argument, the non-generic Get overload, which returns raw text, would be picked for
      /// an out string.
      /// </summary>
      public static int GetAdminRecipe(string server, string username, string password, out string value) {
         return Get<string>(string.Format(URL_ADMIN_RECIPE, server), username, password, out value);
      }

      /// <summary>
      /// Same URL, parsed into AdminRecipe fields instead of a string.
      /// </summary>
      public static int GetAdminRecipe(string server, string username, string password, out AdminRecipe value) {
         return Get(string.Format(URL_ADMIN_RECIPE, server), username, password, out value);
      }

      /// <summary>
      /// Get&lt;int&gt; parses a bare JSON number. If the body is an sc status object, the sc value
      /// is returned and value stays 0.
      /// </summary>
      public static int GetAdminMaxFPS(string server, string username, string password, out int value) {
         return Get(string.Format(URL_ADMIN_MAX_FPS, server), username, password, out value);
      }

      /// <summary>
      /// Explicit Get&lt;string&gt; again, as in GetAdminRecipe, so the body is parsed rather than
      /// copied.
      /// </summary>
      public static int GetAdminBootID(string server, string username, string password, out string value) {
         return Get<string>(string.Format(URL_ADMIN_BOOT_ID, server), username, password, out value);
      }

      public static int GetAdminIFacesEth0(string server, string username, string password, out AdminIFacesEth0 value) {
         return Get(string.Format(URL_ADMIN_IFACES_ETH0, server), username, password, out value);
      }

      /// <summary>
      /// Uses PutWithoutResponse, so any success status returns OK without the reply body being
      /// read.
      /// </summary>
      public static int PutAdminIFacesEth0(string server, string username, string password, AdminIFacesEth0__IPV6__MAC value) {
         return PutWithoutResponse(string.Format(URL_ADMIN_IFACES_ETH0, server), username, password, value);
      }

      public static int GetAdminClip(string server, string username, string password, out AdminClip value) {
         return Get(string.Format(URL_ADMIN_CLIP, server), username, password, out value);
      }

      public static int GetAdminClip_V31(string server, string username, string password, out AdminClip value) {
         return Get(string.Format(URL_ADMIN_CLIP_V31, server), username, password, out value);
      }

      public static int GetAdminMaxPointNum(string server, string username, string password, out int value) {
         return Get(string.Format(URL_ADMIN_MAX_POINT_NUM, server), username, password, out value);
      }

      public static int GetAdminMaxRegionNum(string server, string username, string password, out int value) {
         return Get(string.Format(URL_ADMIN_MAX_REGION_NUM, server), username, password, out value);
      }

      /// <summary>
      /// Reads a count with the same name as GetNUTMaxPolicyNum, but under the admin recipe path.
      /// </summary>
      public static int GetAdminMaxPolicyNum(string server, string username, string password, out int value) {
         return Get(string.Format(URL_ADMIN_MAX_POLICY_NUM, server), username, password, out value);
      }

      public static int GetAdminMaxRawNum(string server, string username, string password, out int value) {
         return Get(string.Format(URL_ADMIN_MAX_RAW_NUM, server), username, password, out value);
      }

      public static int GetAdminMaxPriNum(string server, string username, string password, out int value) {
         return Get(string.Format(URL_ADMIN_MAX_PRI_NUM, server), username, password, out value);
      }

      public static int GetAdminMaxSubNum(string server, string username, string password, out int value) {
         return Get(string.Format(URL_ADMIN_MAX_SUB_NUM, server), username, password, out value);
      }

      public static int GetAdminMotor(string server, string username, string password, out int value) {
         return Get(string.Format(URL_ADMIN_MOTOR, server), username, password, out value);
      }

      public static int GetAdminCloud(string server, string username, string password, out AdminCloud value) {
         return Get(string.Format(URL_ADMIN_CLOUD, server), username, password, out value);
      }

      public static int GetAdminJConfig(string server, string username, string password, out AdminJConfig_GET value) {
         return Get(string.Format(URL_ADMIN_J_CONFIG, server), username, password, out value);
      }

      /// <summary>
      /// The two PutAdminJConfig overloads send either one link object or an array of them to the
      /// same URL.
      /// </summary>
      public static int PutAdminJConfig(string server, string username, string password, AdminJConfig_PUT value) {
         return Put(string.Format(URL_ADMIN_J_CONFIG, server), username, password, value);
      }

      public static int PutAdminJConfig(string server, string username, string password, AdminJConfig_PUT_V31 value) {
         return Put(string.Format(URL_ADMIN_J_CONFIG, server), username, password, value);
      }

      /// <summary>
      /// Unlike the factory and restore resets, this uses PostWithoutResponse, so OK means only
      /// that the device answered with a success status.
      /// </summary>
      public static int PostAdminReset(string server, string username, string password) {
         return PostWithoutResponse(string.Format(URL_ADMIN_RESET, server), username, password);
      }

      /// <summary>
      /// Makes two requests. PostFile first uploads the stream to the file cache; PostStream
      /// rewinds it, so it must be seekable, or the upload returns BadRequest. The returned
      /// FileCache is then posted to the update URL.
      /// </summary>
      public static int PostAdminUpdate(string server, string username, string password, Stream value) {
         FileCache outValue = null;
         int retVal = PostFile(server, username, password, value, out outValue);
         // The second request runs only if the upload returned OK; otherwise the upload's code is
         // returned and nothing is posted.
         return (retVal != OK) ? retVal : Post(string.Format(URL_ADMIN_UPDATE, server), username, password, outValue);
      }

      public static int PostAdminWipeOut(string server, string username, string password) {
         return Post(string.Format(URL_ADMIN_WIPE_OUT, server), username, password);
      }

      /// <summary>
      /// Factory and restore resets go through Post, which reads a status body if the device sends
      /// one.
      /// </summary>
      public static int PostAdminResetFactory(string server, string username, string password) {
         return Post(string.Format(URL_ADMIN_RESET_FACTORY, server), username, password);
      }

      public static int PostAdminResetRestore(string server, string username, string password) {
         return Post(string.Format(URL_ADMIN_RESET_RESTORE, server), username, password);
      }

      public static int PostAdminRootify(string server, string username, string password) {
         return Post(string.Format(URL_ADMIN_ROOTIFY, server), username, password);
      }

      /// <summary>
      /// Explicit Get&lt;string&gt;: the clock is parsed as a JSON string, and no format is checked
      /// here.
      /// </summary>
      public static int GetAdminClock(string server, string username, string password, out string value) {
         return Get<string>(string.Format(URL_ADMIN_CLOCK, server), username, password, out value);
      }

      /// <summary>
      /// Put&lt;string&gt; hands the string to the serializer, so value is the clock text itself,
      /// not pre-encoded JSON.
      /// </summary>
      public static int PutAdminClock(string server, string username, string password, string value) {
         return Put(string.Format(URL_ADMIN_CLOCK, server), username, password, value);
      }

      /// <summary>
      /// Sends the command and expects a SensorData body; a body that does not fit SensorData is
      /// read as a status object instead.
      /// </summary>
      public static int PostSensorCommand(string server, string username, string password, SensorCommand inValue, out SensorData outValue) {
         return Post(string.Format(URL_SENSOR_COMMAND, server), username, password, inValue, out outValue);
      }

      /// <summary>
      /// Overload for the command shape without timeout, with the same reply handling.
      /// </summary>
      public static int PostSensorCommand(string server, string username, string password, SensorCommand__Timeout inValue, out SensorData outValue) {
         return Post(string.Format(URL_SENSOR_COMMAND, server), username, password, inValue, out outValue);
      }

      /// <summary>
      /// Lens settings are read and written as whole arrays.
      /// </summary>
      public static int GetSensorLens(string server, string username, string password, out SensorLens[] value) {
         return Get(string.Format(URL_SENSOR_LENS, server), username, password, out value);
      }

      public static int PutSensorLens(string server, string username, string password, SensorLens[] value) {
         return Put(string.Format(URL_SENSOR_LENS, server), username, password, value);
      }

      public static int GetSensorT_Range(string server, string username, string password, out SensorT_Range[] value) {
         return Get(string.Format(URL_SENSOR_T_RANGE, server), username, password, out value);
      }

      public static int PutSensorT_Range(string server, string username, string password, SensorT_Range[] value) {
         return Put(string.Format(URL_SENSOR_T_RANGE, server), username, password, value);
      }

      public static int GetSensorJConfig(string server, string username, string password, out SensorJConfig value) {
         return Get(string.Format(URL_SENSOR_J_CONFIG, server), username, password, out value);
      }

      /// <summary>
      /// The three PutSensorJConfig overloads send lens only, t-range only, or both, picked by
      /// argument type.
      /// </summary>
      public static int PutSensorJConfig(string server, string username, string password, SensorJConfig_Selected_Lens value) {
         return Put(string.Format(URL_SENSOR_J_CONFIG, server), username, password, value);
      }

      public static int PutSensorJConfig(string server, string username, string password, SensorJConfig_Selected_T_Range value) {
         return Put(string.Format(URL_SENSOR_J_CONFIG, server), username, password, value);
      }

      public static int PutSensorJConfig(string server, string username, string password, SensorJConfig value) {
         return Put(string.Format(URL_SENSOR_J_CONFIG, server), username, password, value);
      }

      /// <summary>
      /// Current LUT selection as a bare int.
      /// </summary>
      public static int GetSensorCurrentLUTIndex(string server, string username, string password, out int value) {
         return Get(string.Format(URL_SENSOR_CURRENT_LUT_INDEX, server), username, password, out value);
      }

      public static int GetSensorLUTs(string server, string username, string password, out SensorLUT[] value) {
         return Get(string.Format(URL_SENSOR_LUTS, server), username, password, out value);
      }

      public static int PutSensorLUTs(string server, string username, string password, SensorLUT[] value) {
         return Put(string.Format(URL_SENSOR_LUTS, server), username, password, value);
      }

      /// <summary>
      /// index is formatted into the path; for example, 2 gives .../sensor/luts/2.
      /// </summary>
      public static int GetSensorLUT(string server, string username, string password, int index, out SensorLUT value) {
         return Get(string.Format(URL_SENSOR_LUT, server, index), username, password, out value);
      }

      /// <summary>
      /// Same LUT path with ?list, returning its table rows; PutSensorLUTTable writes rows back to
      /// that URL.
      /// </summary>
      public static int GetSensorLUTTable(string server, string username, string password, int index, out SensorLUTItem[] value) {
         return Get(string.Format(URL_SENSOR_LUT_TABLE, server, index), username, password, out value);
      }

      public static int PutSensorLUTTable(string server, string username, string password, int index, SensorLUTItem[] value) {
         return Put(string.Format(URL_SENSOR_LUT_TABLE, server, index), username, password, value);
      }

      /// <summary>
      /// Triggers calibration with an empty POST body.
      /// </summary>
      public static int PostSensorCali(string server, string username, string password) {
         return Post(string.Format(URL_SENSOR_CALI, server), username, password);
      }

      public static int GetSensorDimension(string server, string username, string password, out SensorDimension value) {
         return Get(string.Format(URL_SENSOR_DIMENSION, server), username, password, out value);
      }

      /// <summary>
      /// Explicit Get&lt;string&gt;, as for the other string getters; PutSensorCaliMode takes one
      /// of the CALI_MODE_ values.
      /// </summary>
      public static int GetSensorCaliMode(string server, string username, string password, out string value) {
         return Get<string>(string.Format(URL_SENSOR_CALI_MODE, server), username, password, out value);
      }

      public static int PutSensorCaliMode(string server, string username, string password, string value) {
         return Put(string.Format(URL_SENSOR_CALI_MODE, server), username, password, value);
      }

      public static int GetSensorMirror(string server, string username, string password, out SensorMirror value) {
         return Get(string.Format(URL_SENSOR_MIRROR, server), username, password, out value);
      }

      public static int PutSensorMirror(string server, string username, string password, SensorMirror value) {
         return Put(string.Format(URL_SENSOR_MIRROR, server), username, password, value);
      }

      public static int GetStreamVideoRaw(string server, string username, string password, out StreamVideoRaw value) {
         return Get(string.Format(URL_STREAM_VIDEO_RAW, server), username, password, out value);
      }

      /// <summary>
      /// Only fps is written; the other StreamVideoRaw keys have no write method here.
      /// </summary>
      public static int PutStreamVideoRaw(string server, string username, string password, StreamVideoRaw_FPS value) {
         return Put(string.Format(URL_STREAM_VIDEO_RAW, server), username, password, value);
      }

      public static int GetStreamVideoPri(string server, string username, string password, out StreamVideoPri value) {
         return Get(string.Format(URL_STREAM_VIDEO_PRI, server), username, password, out value);
      }

      /// <summary>
      /// The primary and sub streams are written only through their bitrate types.
      /// </summary>
      public static int PutStreamVideoPri(string server, string username, string password, StreamVideoPri_BitRate value) {
         return Put(string.Format(URL_STREAM_VIDEO_PRI, server), username, password, value);
      }

      public static int GetStreamVideoSub(string server, string username, string password, out StreamVideoSub value) {
         return Get(string.Format(URL_STREAM_VIDEO_SUB, server), username, password, out value);
      }


      public static int PutStreamVideoSub(string server, string username, string password, StreamVideoSub_BitRate value) {
         return Put(string.Format(URL_STREAM_VIDEO_SUB, server), username, password, value);
      }

      /// <summary>
      /// Reads the max and min values in one ISPTMotionValues object.
      /// </summary>
      public static int GetISPTMonitonValues(string server, string username, string password, out ISPTMotionValues value) {
         return Get(string.Format(URL_ISP_T_MOTION_VALUES, server), username, password, out value);
      }

      public static int GetISPInstrumentJconfig(string server, string username, string password, out ISPInstrumentJconfig value) {
         return Get(string.Format(URL_ISP_INSTRUMENT_JCONFIG, server), username, password, out value);
      }

      public static int PutISPInstrumentJconfig(string server, string username, string password, ISPInstrumentJconfig value) {
         return Put(string.Format(URL_ISP_INSTRUMENT_JCONFIG, server), username, password, value);
      }

      /// <summary>
      /// x and y go into the query string with no range check here, so out-of-frame values are left
      /// to the device to answer.
      /// </summary>
      public static int GetISPInstrumentT(string server, string username, string password, int x, int y, out ISPInstrumentT value) {
         return Get(string.Format(URL_ISP_INSTRUMENT_T, server, x, y), username, password, out value);
      }

      public static int GetISPInstrumentMaxPointNum(string server, string username, string password, out int value) {
         return Get(string.Format(URL_ISP_INSTRUMENT_MAX_POINT_NUM, server), username, password, out value);
      }

      public static int GetISPInstrumentMaxRegionNum(string server, string username, string password, out int value) {
         return Get(string.Format(URL_ISP_INSTRUMENT_MAX_REGION_NUM, server), username, password, out value);
      }

      /// <summary>
      /// Two steps: the badpoints URL answers with a FileCache, then GetFile downloads that path
      /// and the file is parsed as an array of points.
      /// </summary>
      public static int GetISPBadPoints(string server, string username, string password, out ISPBadPoints[] value) {
         // value starts as an empty array, so a failed step still leaves callers a non-null array.
         value = new ISPBadPoints[0];
         FileCache outValue = null;
         int retVal = Get(string.Format(URL_ISP_BADPOINTS, server), username, password, out outValue);
         if (retVal == OK) {
            Stream s = null;
            // Runs only when the first GET returned OK; outValue.Path is appended to the server
            // as-is.
            retVal = GetFile(server, username, password, outValue.Path, out s);
            if (retVal == OK) {
               // GetStream leaves the stream positioned at its end after copying, so it is rewound
               // before parsing.
               s.Position = 0;
               try {
                  value = NORVAVANJsonTextSerializer<ISPBadPoints[]>.Deserialize(s);
                  retVal = OK;
               } catch {
                  // A downloaded file that is not a valid point array turns into BadRequest rather
                  // than an exception.
                  retVal = BadRequest;
               }
            }
         }
         
         return retVal;
      }

      /// <summary>
      /// Reverse of GetISPBadPoints: the array is serialized to memory and uploaded with PostFile,
      /// and the returned FileCache is PUT to the badpoints URL. That URL therefore receives a path
      /// rather than the points.
      /// </summary>
      public static int PutISPBadpoints(string server, string username, string password, ISPBadPoints[] value) {
         using (MemoryStream s = new MemoryStream()) {
            NORVAVANJsonTextSerializer<ISPBadPoints[]>.Serialize(s, value);
            s.Position = 0;
            FileCache outValue = null;
            // The upload starts at byte 0, since the stream was just rewound and PostStream
            // rewinds it again before copying.
            int retVal = PostFile(server, username, password, s, out outValue);
            if (retVal == OK) {
               // Runs only after a successful upload, and the PUT's status becomes the result. The
               // using block disposes the memory stream after either return.
               return Put<FileCache>(string.Format(URL_ISP_BADPOINTS, server), username, password, outValue);
            }
            return retVal;
         }
      }

      public static int PostISPPTZAF(string server, string username, string password) {
         return Post(string.Format(URL_ISP_PTZ_AF, server), username, password);
      }

      /// <summary>
      /// Same two-step flow as bad points, but returns the raw file. s stays null if the first GET
      /// fails and is an empty stream if the download fails.
      /// </summary>
      public static int GetISPSnapshot(string server, string username, string password, out Stream s) {
         s = null;
         FileCache outValue = null;
         int retVal = Get(string.Format(URL_ISP_SNAPSHOT, server), username, password, out outValue);
         if (retVal == OK) {
            // On success s is positioned at its end, so readers must set Position to 0 first.
            retVal = GetFile(server, username, password, outValue.Path, out s);
         }
         return retVal;
      }

      public static int GetISPTTrayPlt(string server, string username, string password, out ISPTTrayPlt value) {
         return Get(string.Format(URL_ISP_T_TRAY_PLT, server), username, password, out value);
      }

      /// <summary>
      /// spotName is formatted into the URL unescaped and must match the label used when the point
      /// was written.
      /// </summary>
      public static int GetISPInstrumentObjectsPoint(string server, string username, string password, string spotName, out ISPInstrumentObjectsPoint value) {
         return Get(string.Format(URL_ISP_INSTRUMENT_OBJECTS_POINT, server, spotName), username, password, out value);
      }

      /// <summary>
      /// value.Label supplies the URL key, so value must be non-null with its label set. A null
      /// value throws here, before the helper's try is entered.
      /// </summary>
      public static int PutISPInstrumentObjectsPoint(string server, string username, string password, ISPInstrumentObjectsPoint value) {
         return Put(string.Format(URL_ISP_INSTRUMENT_OBJECTS_POINT, server, value.Label), username, password, value);
      }

      public static int PutISPInstrumentObjectsPoint(string server, string username, string password, ISPInstrumentObjectsPoint_Emission value) {
         return Put(string.Format(URL_ISP_INSTRUMENT_OBJECTS_POINT, server, value.Label), username, password, value);
      }

      /// <summary>
      /// DELETE on the collection path, with no label.
      /// </summary>
      public static int DeleteISPInstrumentObjectsPoints(string server, string username, string password) {
         return Delete(string.Format(URL_ISP_INSTRUMENT_OBJECTS_POINTS, server), username, password);
      }

      public static int GetISPInstrumentObjectsRegion(string server, string username, string password, string rectName, out ISPInstrumentObjectsRegion value) {
         return Get(string.Format(URL_ISP_INSTRUMENT_OBJECTS_REGION, server, rectName), username, password, out value);
      }

      /// <summary>
      /// Same label-as-key rule as the point Put overloads.
      /// </summary>
      public static int PutISPInstrumentObjectsRegion(string server, string username, string password, ISPInstrumentObjectsRegion value) {
         return Put(string.Format(URL_ISP_INSTRUMENT_OBJECTS_REGION, server, value.Label), username, password, value);
      }

      public static int PutISPInstrumentObjectsRegion(string server, string username, string password, ISPInstrumentObjectsRegion_Emission value) {
         return Put(string.Format(URL_ISP_INSTRUMENT_OBJECTS_REGION, server, value.Label), username, password, value);
      }

      public static int DeleteISPInstrumentObjectsRegions(string server, string username, string password) {
         return Delete(string.Format(URL_ISP_INSTRUMENT_OBJECTS_REGIONS, server), username, password);
      }

      /// <summary>
      /// Same as GetISPSnapshot but for the OSD snapshot URL, with the same null or empty outcomes
      /// on failure.
      /// </summary>
      public static int GetOSDSnapshot(string server, string username, string password, out Stream s) {
         s = null;
         FileCache outValue = null;
         int retVal = Get(string.Format(URL_OSD_SNAPSHOT, server), username, password, out outValue);
         if (retVal == OK) {
            retVal = GetFile(server, username, password, outValue.Path, out s);
         }
         return retVal;
      }
      
      /// <summary>
      /// Converts one planar 4:2:0 frame into planar RGB. yuvFrame holds the Y plane of
      /// width*height bytes, then U and V planes of a quarter that size each. rgbFrame receives
      /// full-size R, G and B planes in that order, so it needs 3*width*height bytes and yuvFrame
      /// 1.5*width*height. Both arrays are caller-owned.
      /// </summary>
      public static void ConvertYUV2RGB(byte[] yuvFrame, byte[] rgbFrame, int width, int height) {
         // Worked offsets for width 4 and height 2: Y occupies bytes 0 to 7, U starts at 8, and V
         // starts at 8 + 8/4 = 10, so yuvFrame needs 12 bytes. In rgbFrame, G starts at 8 and B at
         // 16, for 24 bytes in all.
         int uPixelOffSet = (width * height);
         int vPixelOffSet = uPixelOffSet + (width * height) / 4;
         // greenPixelOffSet equals uPixelOffSet in value but indexes rgbFrame, not yuvFrame; the R
         // plane starts at 0.
         int greenPixelOffSet = (width * height);
         int bluePixelOffSet = (greenPixelOffSet + width * height);
         // Each chroma sample covers a 2x2 block of pixels. Its index is (row/2)*(width/2) + col/2
         // with integer division; for example, row 1, col 3 at width 4 gives 0*2 + 1 = 1.
         for (int row = 0; row < height; row++) {
            for (int col = 0; col < width; col++) {

               // R.
               double pixel = yuvFrame[row * width + col] + (yuvFrame[vPixelOffSet + (row / 2) * (width / 2) + col / 2] - 128) * YUV2RGB_CONVERT_MATRIX[0, 2];
               // Clamps before the byte cast, so out-of-range sums saturate. Y 100 and V 138 give
               // 100 + 10*1.4022 = 114.022, stored as 114, while Y 250 and V 200 give 350.96,
               // stored as 255.
               rgbFrame[row * width + col] = (byte)(pixel < 0 ? 0 : pixel > 255 ? 255 : pixel);

               // G.
               pixel = yuvFrame[row * width + col] + (yuvFrame[uPixelOffSet + (row / 2) * (width / 2) + col / 2] - 128) * YUV2RGB_CONVERT_MATRIX[1, 1] + (yuvFrame[vPixelOffSet + (row / 2) * (width / 2) + col / 2] - 128) * YUV2RGB_CONVERT_MATRIX[1, 2];
               // G uses both chroma planes with negative weights. Y 100, U 128 and V 138 give 100
               // - 7.145 = 92.855, stored as 92 because the cast truncates.
               rgbFrame[greenPixelOffSet + row * width + col] = (byte)(pixel < 0 ? 0 : pixel > 255 ? 255 : pixel);

               // B.
               pixel = yuvFrame[row * width + col] + (yuvFrame[uPixelOffSet + (row / 2) * (width / 2) + col / 2] - 128) * YUV2RGB_CONVERT_MATRIX[2, 1];
               // B uses U only; Y 100 and U 118 give 100 - 10*1.771 = 82.29, stored as 82.
               rgbFrame[bluePixelOffSet + row * width + col] = (byte)(pixel < 0 ? 0 : pixel > 255 ? 255 : pixel);
            }
         }
      }

      public static int PostPeriPTZAF(string server, string username, string password) {
         return Post(string.Format(URL_PERI_PTZ_AF, server), username, password);
      }

      /// <summary>
      /// Builds the JSON focus body with channel 0 and step 50 fixed; value is the op string, such
      /// as PERI_PTZ_FOCUS_OP_FAR or PERI_PTZ_FOCUS_OP_NEAR.
      /// </summary>
      public static int PostPeriPTZFocus(string server, string username, string password, string value) {
         PeriPTZFocus inValue = new PeriPTZFocus();
         inValue.CHN = 0;
         inValue.Step = 50;
         inValue.OP = value;
         return Post(string.Format(URL_PERI_PTZ_FOCUS, server), username, password, inValue);
      }

      /// <summary>
      /// Sends the same op with the same fixed step, but in the query string of an empty POST to
      /// the peri/focus URL; for example, op "far" gives .../peri/focus?op=far&amp;step=50.
      /// </summary>
      public static int PostPeriPTZFocus2(string server, string username, string password, string value) {
         return Post(string.Format(URL_PERI_FOCUS, server, value, 50), username, password);
      }

      public static int GetPeriPTZFocusOLDC(string server, string username, string password, out PeriPTZFocusOLDC value) {
         return Get(string.Format(URL_PERI_PTZ_FOCUS_OLDC, server), username, password, out value);
      }

      public static int PutPeriPTZFocusOLDC(string server, string username, string password, PeriPTZFocusOLDC value) {
         return Put(string.Format(URL_PERI_PTZ_FOCUS_OLDC, server), username, password, value);
      }

      /// <summary>
      /// Settings are written as a whole object with every key required.
      /// </summary>
      public static int PutPeriPTZSerialPort(string server, string username, string password, PeriPTZSerialPort value) {
         return Put(string.Format(URL_PERI_SERIAL_PORT, server), username, password, value);
      }

      public static int GetPeriPTZSerialPort(string server, string username, string password, out PeriPTZSerialPort value) {
         return Get(string.Format(URL_PERI_SERIAL_PORT, server), username, password, out value);
      }

      /// <summary>
      /// The baud rate, stop bit and parity lists are read as JSON arrays of ints or strings.
      /// </summary>
      public static int GetPeriPTZSerialPortBaudRates(string server, string username, string password, out int[] value) {
         return Get(string.Format(URL_PERI_SERIAL_PORT_BAUDRATES, server), username, password, out value);
      }

      public static int GetPeriPTZSerialPortStopBits(string server, string username, string password, out string[] value) {
         return Get(string.Format(URL_PERI_SERIAL_PORT_STOPBITS, server), username, password, out value);
      }

      public static int GetPeriPTZSerialPortParities(string server, string username, string password, out string[] value) {
         return Get(string.Format(URL_PERI_SERIAL_PORT_PARITIES, server), username, password, out value);
      }

      /// <summary>
      /// Move, goto, set, clear and stop all send empty POSTs with their ints in the query; a reply
      /// body, if any, is read as a status.
      /// </summary>
      public static int PostPeriPTZMove(string server, string username, string password, int id, int vx, int vy) {
         return Post(string.Format(URL_PERI_PTZ_MOVE, server, id, vx, vy), username, password);
      }

      public static int PostPeriPTZGoto(string server, string username, string password, int id, int data) {
         return Post(string.Format(URL_PERI_PTZ_GOTO, server, id, data), username, password);
      }

      public static int PostPeriPTZSet(string server, string username, string password, int id, int data) {
         return Post(string.Format(URL_PERI_PTZ_SET, server, id, data), username, password);
      }

      public static int PostPeriPTZClear(string server, string username, string password, int id, int data) {
         return Post(string.Format(URL_PERI_PTZ_CLEAR, server, id, data), username, password);
      }

      public static int PostPeriPTZStop(string server, string username, string password, int id) {
         return Post(string.Format(URL_PERI_PTZ_STOP, server, id), username, password);
      }

      /// <summary>
      /// Policy count under the nut path, separate from the admin recipe count.
      /// </summary>
      public static int GetNUTMaxPolicyNum(string server, string username, string password, out int value) {
         return Get(string.Format(URL_NUT_MAX_POLICY_NUM, server), username, password, out value);
      }

      /// <summary>
      /// Downloads a cached file by path through GetStream. On success the stream is at its end; on
      /// failure it is an empty MemoryStream, never null.
      /// </summary>
      public static int GetFile(string server, string username, string password, string path, out Stream value) {
         return GetStream(string.Format(URL_FILE_PATH, server, path), username, password, out value);
      }

      /// <summary>
      /// Uploads s as the raw body to the file-cache folder and returns the FileCache naming where
      /// the file was stored.
      /// </summary>
      public static int PostFile(string server, string username, string password, Stream s, out FileCache value) {
         return PostStream(string.Format(URL_FILE_FOLDER, server), username, password, s, out value);
      }

      /// <summary>
      /// Watchdog status; WDStatus.ToString renders it as aligned text.
      /// </summary>
      public static int GetWDStatus(string server, string username, string password, out WDStatus value) {
         return Get(string.Format(URL_WD_STATUS, server), username, password, out value);
      }

      /// <summary>
      /// Resolves to the non-generic Get overload, because C# prefers it over Get&lt;T&gt; for an
      /// out string, so value is the raw body text rather than a parsed JSON string.
      /// </summary>
      public static int GetWDWMRStr(string server, string username, string password, out string value) {
         return Get(string.Format(URL_WD_WMR, server), username, password, out value);
      }

      // Private HTTP.
      private static int GetStream(string url, string username, string password, out Stream value) {
         // Copies the whole body into a new MemoryStream and returns OK without parsing, so even a
         // {"sc": N} body counts as success and lands in the stream.
         value = new MemoryStream();
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            // Every helper sets up its request the same way: 60-second timeouts, no proxy so the
            // request goes straight to the server, no keep-alive so each call uses its own
            // connection, and a Basic header built by hand.
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "GET";
            httpWebRequest.Proxy = null;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            // Basic credentials are the base64 of UTF-8 "username:password"; for example, "a" and
            // "b" give "YTpi". The header is added on every request rather than waiting for a
            // challenge.
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            // Guard repeated in every helper: a request that reports no response maps to
            // BadRequest.
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }

            using (Stream resStream = httpWebResponse.GetResponseStream()) {
               byte[] buffer = new byte[BUFFER_SIZE];
               int size = 0;
               // Read returns 0 only at the end of the body, so the loop copies in BUFFER_SIZE
               // chunks until then. The MemoryStream is left positioned after the last byte.
               while ((size = resStream.Read(buffer, 0, BUFFER_SIZE)) > 0) {
                  value.Write(buffer, 0, size);
               }
               return OK;
            }
         } catch (WebException ex) {
            // HttpWebRequest throws WebException for non-success statuses. With ProtocolError and
            // a response, the HTTP status itself is returned; a 404 reply, for example, returns
            // NotFound.
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            // Timeouts, refused connections and other transport failures all collapse to
            // BadRequest, with the message kept only in the trace.
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            // Anything else, such as a malformed URL from a bad server string, also returns
            // BadRequest instead of throwing.
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            // Closing the response and aborting the request on every path releases the connection,
            // even after early returns or exceptions.
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }

      /// <summary>
      /// Uploads s as the request body and expects a FileCache reply; a reply that is not a
      /// FileCache is read as a status object, whose sc becomes the result.
      /// </summary>
      private static int PostStream(string url, string username, string password, Stream s, out FileCache value) {
         // value stays null on every failure, which is why callers use it only after an OK return.
         value = null;
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "POST";
            httpWebRequest.Proxy = null;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            {
               using (Stream reqStream = httpWebRequest.GetRequestStream()) {
                  // Rewinds the caller's stream so the whole content is sent wherever it was left.
                  // A non-seekable stream throws here, and the outer catch returns BadRequest.
                  s.Position = 0;
                  byte[] buffer = new byte[BUFFER_SIZE];
                  int size = 0;
                  while ((size = s.Read(buffer, 0, BUFFER_SIZE)) > 0) {
                     reqStream.Write(buffer, 0, size);
                  }
               }
            }

            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }
            using (Stream resStream = httpWebResponse.GetResponseStream()) {
               using (MemoryStream memStream = new MemoryStream()) {
                  byte[] buffer = new byte[BUFFER_SIZE];
                  int size = 0;
                  while ((size = resStream.Read(buffer, 0, BUFFER_SIZE)) > 0) {
                     memStream.Write(buffer, 0, size);
                  }
                  // FileCache requires path, so a bare status object does not parse as one and
                  // falls through to the catch.
                  try {
                     memStream.Position = 0;
                     value = NORVAVANJsonTextSerializer<FileCache>.Deserialize(memStream);
                     return OK;
                  } catch {
                     // If the body is neither shape, this second parse throws inside the catch,
                     // and the outer catch(Exception) returns BadRequest.
                     memStream.Position = 0;
                     StatusCode statusCode = NORVAVANJsonTextSerializer<StatusCode>.Deserialize(memStream);
                     NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + statusCode.SC.ToString());
                     return statusCode.SC;
                  }
               }  
            }
         } catch (WebException ex) {
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }

      /// <summary>
      /// Returns the body text as read, with no JSON parsing and no status-object check, so a
      /// {"sc": N} body comes back as text with OK.
      /// </summary>
      private static int Get(string url, string username, string password, out string value) {
         // Starts empty so that failures yield an empty string rather than null.
         value = string.Empty;
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "GET";
            httpWebRequest.Proxy = null;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }
            // StreamReader decodes as UTF-8 by default and honours a byte-order mark if one is
            // present.
            using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream())) {
               value = reader.ReadToEnd();
               return OK;
            }
         } catch (WebException ex) {
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }

      // A model with no required member would also read a {"sc": N} body, so that body is told apart first.
      private static bool IsStatusCode(MemoryStream memStream) {
         // Returns true only when the whole buffer parses as StatusCode. It moves Position, so
         // every caller rewinds before the next read.
         try {
            memStream.Position = 0;
            NORVAVANJsonTextSerializer<StatusCode>.Deserialize(memStream);
            return true;
         } catch {
            return false;
         }
      }

      /// <summary>
      /// Reads the whole body, then decides. An empty body gives OK with the default value, a
      /// status object gives its sc, and a T gives OK with the parsed value; a body that is neither
      /// ends as BadRequest. Trace: a body of {"sc":404} makes IsStatusCode true, the throw lands
      /// in the inner catch, and 404 is returned with value left at its default.
      /// </summary>
      private static int Get<T>(string url, string username, string password, out T value) {
         // default(T) is what callers see on every non-OK path: null for models and arrays, 0 or
         // false for value types.
         value = default(T);
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "GET";
            httpWebRequest.Proxy = null;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }
            using (Stream resStream = httpWebResponse.GetResponseStream()) {
               using (MemoryStream memStream = new MemoryStream()) {
                  byte[] buffer = new byte[BUFFER_SIZE];
                  int size = 0;
                  while ((size = resStream.Read(buffer, 0, BUFFER_SIZE)) > 0) {
                     memStream.Write(buffer, 0, size);
                  }
                  // An empty success body gives OK with value still default, such as 0 for
                  // Get<int>, so OK alone does not prove a value arrived.
                  if (memStream.Length == 0) {
                     return OK;
                  }
                  try {
                     // The throw is caught by this try's own catch, reusing its status-object path
                     // rather than duplicating it.
                     if (IsStatusCode(memStream)) {
                        throw new SerializationException("The body is a status code.");
                     }
                     memStream.Position = 0;
                     // A body such as 5 for Get<int> fails IsStatusCode because it is not an
                     // object, then parses here to 5.
                     value = NORVAVANJsonTextSerializer<T>.Deserialize(memStream);
                     return OK;
                  } catch {
                     // Also reached when T fails to parse; if the body is not a status object
                     // either, this parse throws and the outer catch returns BadRequest.
                     memStream.Position = 0;
                     StatusCode statusCode = NORVAVANJsonTextSerializer<StatusCode>.Deserialize(memStream);
                     NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + statusCode.SC.ToString());
                     // A {"sc":200} body therefore returns OK while value is still default.
                     return statusCode.SC;
                  }
               }  
            }
         } catch (WebException ex) {
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "GET " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }

      /// <summary>
      /// Serializes value as the body and returns OK on any success status without reading the
      /// reply.
      /// </summary>
      private static int PutWithoutResponse<T>(string url, string username, string password, T value) {
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "PUT";
            httpWebRequest.Proxy = null;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            // The using block closes the request stream, completing the body, before GetResponse
            // runs.
            using (Stream reqStream = httpWebRequest.GetRequestStream()) {
               NORVAVANJsonTextSerializer<T>.Serialize(reqStream, value);
            }

            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }
            return OK;
         } catch (WebException ex) {
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }

      /// <summary>
      /// Serializes value as the JSON body. An empty reply is OK, and a non-empty one is read only
      /// as a status object whose sc is returned, so a 200 reply carrying {"sc":400} returns 400.
      /// </summary>
      private static int Put<T>(string url, string username, string password, T value) {
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "PUT";
            httpWebRequest.Proxy = null;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            using (Stream reqStream = httpWebRequest.GetRequestStream()) {
               NORVAVANJsonTextSerializer<T>.Serialize(reqStream, value);
            }

            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }
            using (Stream resStream = httpWebResponse.GetResponseStream()) {
               using (MemoryStream memStream = new MemoryStream()) {
                  byte[] buffer = new byte[BUFFER_SIZE];
                  int size = 0;
                  while ((size = resStream.Read(buffer, 0, BUFFER_SIZE)) > 0) {
                     memStream.Write(buffer, 0, size);
                  }
                  if (memStream.Length == 0) {
                     return OK;
                  }

                  // Any non-empty body that does not parse as a status throws here, and the outer
                  // catch turns it into BadRequest.
                  memStream.Position = 0;
                  StatusCode statusCode = NORVAVANJsonTextSerializer<StatusCode>.Deserialize(memStream);
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + statusCode.SC.ToString());
                  return statusCode.SC;
               }
            }
         } catch (WebException ex) {
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "PUT " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }

      /// <summary>
      /// POST with an empty body and the same reply handling as Put&lt;T&gt;.
      /// </summary>
      private static int Post(string url, string username, string password) {
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "POST";
            httpWebRequest.Proxy = null;
            // ContentLength 0 together with an immediately closed request stream sends a POST with
            // no body.
            httpWebRequest.ContentLength = 0;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            using (Stream reqStream = httpWebRequest.GetRequestStream()) {
            }
            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }
            using (Stream resStream = httpWebResponse.GetResponseStream()) {
               using (MemoryStream memStream = new MemoryStream()) {
                  byte[] buffer = new byte[BUFFER_SIZE];
                  int size = 0;
                  while ((size = resStream.Read(buffer, 0, BUFFER_SIZE)) > 0) {
                     memStream.Write(buffer, 0, size);
                  }
                  if (memStream.Length == 0) {
                     return OK;
                  }

                  memStream.Position = 0;
                  StatusCode statusCode = NORVAVANJsonTextSerializer<StatusCode>.Deserialize(memStream);
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + statusCode.SC.ToString());
                  return statusCode.SC;
               }
            }
         } catch (WebException ex) {
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }

      /// <summary>
      /// POST with an empty body that ignores the reply body, as PutWithoutResponse does for PUT;
      /// PostAdminReset uses it.
      /// </summary>
      private static int PostWithoutResponse(string url, string username, string password) {
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "POST";
            httpWebRequest.Proxy = null;
            httpWebRequest.ContentLength = 0;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            using (Stream reqStream = httpWebRequest.GetRequestStream()) {
            }
            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }
            return OK;
         } catch (WebException ex) {
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }

      /// <summary>
      /// POST with a JSON body whose reply is checked only for emptiness or a status object, as in
      /// Put&lt;T&gt;.
      /// </summary>
      private static int Post<T>(string url, string username, string password, T value) {
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "POST";
            httpWebRequest.Proxy = null;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            using (Stream reqStream = httpWebRequest.GetRequestStream()) {
               NORVAVANJsonTextSerializer<T>.Serialize(reqStream, value);
            }

            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }
            using (Stream resStream = httpWebResponse.GetResponseStream()) {
               using (MemoryStream memStream = new MemoryStream()) {
                  byte[] buffer = new byte[BUFFER_SIZE];
                  int size = 0;
                  while ((size = resStream.Read(buffer, 0, BUFFER_SIZE)) > 0) {
                     memStream.Write(buffer, 0, size);
                  }
                  if (memStream.Length == 0) {
                     return OK;
                  }

                  memStream.Position = 0;
                  StatusCode statusCode = NORVAVANJsonTextSerializer<StatusCode>.Deserialize(memStream);
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + statusCode.SC.ToString());
                  return statusCode.SC;
               }
            }
         } catch (WebException ex) {
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }

      // Post and expects to receive value.
      private static int Post<T_IN, T_OUT>(string url, string username, string password, T_IN inValue, out T_OUT outValue) {
         // outValue is default(T_OUT) on every non-OK return.
         outValue = default(T_OUT);
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "POST";
            httpWebRequest.Proxy = null;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            using (Stream reqStream = httpWebRequest.GetRequestStream()) {
               NORVAVANJsonTextSerializer<T_IN>.Serialize(reqStream, inValue);
            }

            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }
            using (Stream resStream = httpWebResponse.GetResponseStream()) {
               using (MemoryStream memStream = new MemoryStream()) {
                  byte[] buffer = new byte[BUFFER_SIZE];
                  int size = 0;
                  while ((size = resStream.Read(buffer, 0, BUFFER_SIZE)) > 0) {
                     memStream.Write(buffer, 0, size);
                  }
                  // Unlike Get<T>, there is no empty-body or IsStatusCode check: the reply is
                  // parsed as T_OUT first. A T_OUT with no required key could therefore accept a
                  // bare status object; SensorData requires status, which keeps {"sc": N} from
                  // matching.
                  try {
                     memStream.Position = 0;
                     outValue = NORVAVANJsonTextSerializer<T_OUT>.Deserialize(memStream);
                     return OK;
                  } catch {
                     // Fallback as in PostStream: a status object gives its sc, and anything else
                     // ends in the outer BadRequest.
                     memStream.Position = 0;
                     StatusCode statusCode = NORVAVANJsonTextSerializer<StatusCode>.Deserialize(memStream);
                     NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + statusCode.SC.ToString());
                     return statusCode.SC;
                  }
               }  
            }
         } catch (WebException ex) {
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "POST " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }

      /// <summary>
      /// DELETE with an empty body and the same reply handling as Post; its trace lines say
      /// "Delete" rather than the verb in capitals.
      /// </summary>
      private static int Delete(string url, string username, string password) {
         HttpWebRequest httpWebRequest = null;
         HttpWebResponse httpWebResponse = null;

         try {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = TIME_OUT;
            httpWebRequest.ReadWriteTimeout = READ_WRITE_TIME_OUT;
            httpWebRequest.ContentType = "text/plain";
            httpWebRequest.Method = "DELETE";
            httpWebRequest.Proxy = null;
            httpWebRequest.ContentLength = 0;
            httpWebRequest.KeepAlive = false;
            string authInfo = username + ":" + password;
            httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo)));

            using (Stream reqStream = httpWebRequest.GetRequestStream()) {
            }
            httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            if (httpWebRequest.HaveResponse == false) {
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "Delete " + url + " " + username + " " + BadRequest.ToString());
               return BadRequest;
            }
            using (Stream resStream = httpWebResponse.GetResponseStream()) {
               using (MemoryStream memStream = new MemoryStream()) {
                  byte[] buffer = new byte[BUFFER_SIZE];
                  int size = 0;
                  while ((size = resStream.Read(buffer, 0, BUFFER_SIZE)) > 0) {
                     memStream.Write(buffer, 0, size);
                  }
                  if (memStream.Length == 0) {
                     return OK;
                  }

                  memStream.Position = 0;
                  StatusCode statusCode = NORVAVANJsonTextSerializer<StatusCode>.Deserialize(memStream);
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "Delete " + url + " " + username + " " + statusCode.SC.ToString());
                  return statusCode.SC;
               }
            }
         } catch (WebException ex) {
            if (ex.Status == WebExceptionStatus.ProtocolError) {
               HttpWebResponse resp = ex.Response as HttpWebResponse;
               if (resp != null) {
                  NORVAVANLog.Trace(LogWarnLevel.DEBUG, "Delete " + url + " " + username + " " + ((int)resp.StatusCode).ToString() + " " + ex.Message);
                  return (int)resp.StatusCode;
               }
               NORVAVANLog.Trace(LogWarnLevel.DEBUG, "Delete " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
               return BadRequest;
            }
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "Delete " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } catch (Exception ex) {
            NORVAVANLog.Trace(LogWarnLevel.DEBUG, "Delete " + url + " " + username + " " + BadRequest.ToString() + " " + ex.Message);
            return BadRequest;
         } finally {
            if (httpWebResponse != null) {
               httpWebResponse.Close();
            }
            if (httpWebRequest != null) {
               httpWebRequest.Abort();
            }
         }
      }
   };
}
