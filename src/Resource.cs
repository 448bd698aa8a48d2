/*
 * Pairs a resource name with its path; the constructor leaves Texture null.
 */
using UnityEngine;

public class Resource {
  public string ResourceName;
  public string URL;
  public Texture2D Texture;
  public Resource(string resorce_name, string path) {
    ResourceName = resorce_name;
    URL = path;
  }
}
