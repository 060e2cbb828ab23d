/*
 * Holds one validation problem: a category code, the game data it concerns (which may be null), a
 * description, and whether it persists.
 */
using JALNERO.Data;
using System;

namespace JALNERO.Editors.UI.Common.Validation
{
    public class ValidationError
    {
        public enum ErrorCodes
        {
            MissionDataError,
            ItemGroupError,
            MissingInfo,
            Exception,
            Nodes,
            RewardError,
            FactionDataError,
            Uncategorised,
            CRITICAL,
            SEMANTIC
        }

        ErrorCodes errorCode;
        GameData errorItem;
        string description;
        bool persist;

        public bool Persist { get => persist; set => persist = value; }
        public string Description { get => description; set => description = value; }
        public GameData ErrorItem { get => errorItem; set => errorItem = value; }
        public ErrorCodes ErrorCode { get => errorCode; set => errorCode = value; }

        /// <summary>
        /// persist defaults to false; ValidationMessageListController.init keeps messages built
        /// from persistent errors when it replaces the list, and drops the others.
        /// </summary>
        public ValidationError(ErrorCodes code, GameData errorItem,string description,bool persist=false)
        {
            errorCode = code;
            this.errorItem = errorItem;
            this.description = description;
            this.persist = persist;
        }
    }
}
