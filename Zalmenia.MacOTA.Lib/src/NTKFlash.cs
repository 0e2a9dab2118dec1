/*
 * A plain data holder with no behaviour: its public fields are filled one by one after the
 * parameterless constructor, or all at once through the sixteen-argument constructor.
 */
using System;

namespace Zalmenia.MacOTA.Lib
{
    public class NTKFlash
    {
        public bool En;
        public byte ID1;
        public byte ID2;
        public byte ID3;
        public bool FE2P;
        public bool ByteWrite;
        public byte SE_Code;
        public byte BE32K_Code;
        public byte BE64K_Code;
        public byte CE_Code;
        public ulong Page;
        public int SE_Time;
        public ushort BE32K_TimeOut;
        public ushort BE64K_TimeOut;
        public ulong CE_Time;
        /// <summary>
        /// Starts as an empty string so that an instance from the parameterless constructor has a
        /// non-null Name; the full constructor overwrites it with whatever is passed, including
        /// null.
        /// </summary>
        public string Name = String.Empty;

        /// <summary>
        /// Leaves every other field at its default value, false or zero.
        /// </summary>
        public NTKFlash() { }

        /// <summary>
        /// Copies each argument unchecked into the field of the same name; the parameters shadow
        /// the fields, so the this. prefix is what makes each assignment reach the field.
        /// </summary>
        public NTKFlash(bool En, byte ID1, byte ID2, byte ID3, bool FE2P, bool ByteWrite, byte SE_Code, byte BE32K_Code, byte BE64K_Code, 
            byte CE_Code, ulong Page, int SE_Time, ushort BE32K_TimeOut, ushort BE64K_TimeOut, ulong CE_Time, string Name)
        {
            this.En = En;
            this.ID1 = ID1;
            this.ID2 = ID2;
            this.ID3 = ID3;
            this.FE2P = FE2P;
            this.ByteWrite = ByteWrite;
            this.SE_Code = SE_Code;
            this.BE32K_Code = BE32K_Code;
            this.BE64K_Code = BE64K_Code;
            this.CE_Code = CE_Code;
            this.Page = Page;
            this.SE_Time = SE_Time;
            this.BE32K_TimeOut = BE32K_TimeOut;
            this.BE64K_TimeOut = BE64K_TimeOut;
            this.CE_Time = CE_Time;
            this.Name = Name;
        }
    }
}
