/*
 * Extends the update model, so it carries PosId and the create fields, plus Version and nullable
 * audit stamps.
 */
using System;

namespace Torleza.Modules.RPA.DataModels.Pos
{
    public class DataModelsGetPos : DataModelsUpdatePos
    {
        public int Version { get; set; }
        public int? Creator { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? LastModifier { get; set; }
        public DateTime? LastModificationDate { get; set; }
    }
}
