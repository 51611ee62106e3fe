using System;

/// <summary>
/// 노드 구애 key 데이터를 가지고 있는 struct
/// 힙 구조에 최소 단위로 들어감
/// </summary>
/// <typeparam name="K"></typeparam> key
/// <typeparam name="T"></typeparam> data
public struct HeapData<K,T> where K : IComparable<K>
{
    // Heap 재정렬을 위해 사용되는 key
    public K key;
    /// <summary>
    /// Payload stored with the heap key.
    /// </summary>
    public T data;
}
