/*
 * Declares a set of string constants, each a distinct token beginning with a colon, with no other
 * state or behavior.
 */
namespace TORTEZA.SysMessagingItems
{
    public class ClientRequest
    {
        /// <summary>
        /// Const values are compiled into callers, so editing one needs dependent assemblies
        /// rebuilt.
        /// </summary>
        public const string INDEX = ":INDEX";
        public const string RESET = ":ResetVariables";
        public const string LOAD_DLL = ":LoadDll";
        public const string SEARCH = ":Search";
        public const string CREATE = ":CreateInstance";
        public const string IS_INSTANTIATED = ":IsSearchObjectInstantiated";
        public const string GETLIST_OF_FIELDS = ":GetListOfFieldsForIndexing";
        public const string GETLIST_FROM_XML = ":GetDllNameAndCategoryFromXmlFile";
        public const string PARAMS = ":PARAMS";
    }
}
