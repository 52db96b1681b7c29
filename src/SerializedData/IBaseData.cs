/*
 * Data types implementing this save themselves to a named file, returning a bool.
 */
namespace SerializedData {

  public interface IBaseData {
    bool SaveToFile(string filename);
  }

}
