/*
 * Each input line gives a frame count, two numbers and optional "space" or "click" words, which
 * drive the scene; the bird and camera poses, active animator states, cursor lock and texture
 * offset are then printed.
 */
using UnityEngine;

// Plays the host: runs the frames of each line of input and prints the state.
Scene scene = new Scene();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ');
    scene.Run(int.Parse(words[0]), words.Contains("space"), words.Contains("click"), float.Parse(words[1]), float.Parse(words[2]));
    Animator animator = scene.bird.animator;
    string on = string.Join(" ", animator.bools.Where(b => b.Value).Select(b => b.Key).Concat(animator.triggers));
    // Clearing triggers after printing means each one is listed only on the line whose frames set
    // it.
    animator.triggers.Clear();
    Transform bird = scene.bird.transform, camera = scene.camera.transform;
    Console.WriteLine($"{scene.frame} bird {bird.position} forward {bird.forward} [{on}] cursor {Cursor.lockState} camera {camera.position} forward {camera.forward} offset {scene.material.mainTextureOffset}");
}
