/*
 * Game file kinds; GetFileType maps only wav, d and scr files to these.
 */
namespace GothicQuestVerwaltung.Model
{
    public enum GothicFileType
    {
        Audio = 1,
        Texture = 2,
        World = 3,
        Script = 4,
        Deadalus = 5
    }
}
