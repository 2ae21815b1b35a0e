// Replacement for Xbim.Ifc4.Interfaces (not the real Xbim library): the IFC4 enumerations 020 IFC and this
// replacement use (only the values used).
namespace Xbim.Ifc4.Interfaces
{
    public enum IfcElementCompositionEnum { ELEMENT, PARTIAL }

    public enum IfcLayerSetDirectionEnum { AXIS1 }

    public enum IfcDirectionSenseEnum { POSITIVE }

    public enum IfcWindowTypeEnum { WINDOW }

    public enum IfcWindowTypePartitioningEnum { NOTDEFINED }

    public enum IfcDoorTypeEnum { DOOR }

    public enum IfcDoorTypeOperationEnum { NOTDEFINED }

    public enum IfcCurtainWallTypeEnum { NOTDEFINED }

    public enum IfcChangeActionEnum { ADDED }

    public enum IfcUnitEnum { AREAUNIT, LENGTHUNIT, MASSUNIT, PLANEANGLEUNIT, SOLIDANGLEUNIT, THERMODYNAMICTEMPERATUREUNIT, TIMEUNIT, VOLUMEUNIT }

    public enum IfcSIPrefix { KILO, MILLI }

    public enum IfcSIUnitName { CUBIC_METRE, DEGREE_CELSIUS, GRAM, METRE, RADIAN, SECOND, SQUARE_METRE, STERADIAN }
}
