/*
 * MonoBehaviour holding a log flag, a stream writer and an exception counter.
 */
using UnityEngine;
using System.IO;

public class ExceptionHandler : MonoBehaviour
{
	public bool logBug;

	private StreamWriter _writer;
	private int _exceptionCount;
}
