/*
 * Enumerations that classify SQL Server settings and objects: authentication mode, object kind,
 * function kind, index kind, system type category, and trigger owner and kind. Every enum reserves
 * 0 for an unset member (EmptyValue or Undefined), so a field left at its default value reads as
 * not set.
 */
namespace GarnoNix.SqlServer {
    public enum AuthenticationMode {
        EmptyValue = 0
        , SqlServer
        , NTAuthentication
    }

    public enum DatabaseObjectType {
        Undefined = 0
        ,SystemTable 
        ,UserTable
        ,SystemView
        ,UserView
        ,StoredProcedure
        ,Function
    }

    public enum FunctionType {
        Undefined = 0
        ,TableFunction
        ,ScalarFunction
        ,MultiStatement
    }

    public enum IndexType {
        Undefined = 0
        , Clustered
        , XML
        , Spacial
        , Nonclustered
    }

    public enum SystemTypeCategory {
        Undefined = 0
        ,ExactNumerics
        ,ApproximateNumerics
        ,DateAndTime
        ,CharacterStrings
        ,UnicodeCharacterStrings
        ,BinaryStrings
        ,CLRDataTypes
        ,SpatialDataTypes
        ,OtherDataTypes
    }

    public enum TriggerOwner {
        Undefined = 0
        , Database
        , Table
        , View
    }

    public enum TriggerType {
        Undefined = 0
        , CLRTrigger
        , SqlTrigger
    }
}
