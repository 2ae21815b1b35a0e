// Replacement for Xbim.Ifc4.Interfaces (not the real Xbim library): the IFC4 enumerations 020 IFC and this
// replacement use (only the values used).
namespace Xbim.Ifc4.Interfaces
{
    public enum IfcElementCompositionEnum { COMPLEX, ELEMENT, PARTIAL }

    public enum IfcLayerSetDirectionEnum { AXIS1, AXIS2, AXIS3 }

    public enum IfcDirectionSenseEnum { POSITIVE, NEGATIVE }

    public enum IfcWindowTypeEnum { WINDOW, USERDEFINED, NOTDEFINED }

    public enum IfcWindowTypePartitioningEnum { USERDEFINED, NOTDEFINED }

    public enum IfcDoorTypeEnum { DOOR, USERDEFINED, NOTDEFINED }

    public enum IfcDoorTypeOperationEnum { USERDEFINED, NOTDEFINED }

    public enum IfcCurtainWallTypeEnum { USERDEFINED, NOTDEFINED }

    public enum IfcChangeActionEnum { NOCHANGE, MODIFIED, ADDED, DELETED, NOTDEFINED }

    public enum IfcUnitEnum { AREAUNIT, LENGTHUNIT, MASSUNIT, PLANEANGLEUNIT, SOLIDANGLEUNIT, THERMODYNAMICTEMPERATUREUNIT, TIMEUNIT, VOLUMEUNIT }

    public enum IfcSIPrefix { KILO, MILLI }

    public enum IfcSIUnitName { CUBIC_METRE, DEGREE_CELSIUS, GRAM, METRE, RADIAN, SECOND, SQUARE_METRE, STERADIAN }
}
