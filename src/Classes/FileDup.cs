namespace Duplicate_File_Lord.Classes
{
    /// <summary>
    /// One row of the file list. A class, so the check box's two-way binding changes the very item
    /// that Delete Checked reads.
    /// </summary>
    class FileDup
    {
        /// <summary>
        /// The brush the row's text is drawn with. Typed object so the class loads where WPF is
        /// missing.
        /// </summary>
        public object ADuplicate1CLR { get; set; }
        public bool ADuplicate2Checkd { get; set; }
        public string ADuplicate3Name { get; set; }
        public string ADuplicate4Length { get; set; }
        public string ADuplicate5LastWrt { get; set; }
        public string ADuplicate6FullName { get; set; }
    }
} // end of namespace
