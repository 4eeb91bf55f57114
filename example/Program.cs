// 시작점: Unity의 씬 파일과 프리팹이 하던 일(오브젝트를 만들고, 인스펙터 필드와 버튼을 잇는 일)을 코드로 하고,
// 대역 플레이어로 MainMenu 씬부터 돌린다. 명령은 표준 입력에서 한 줄씩 받는다.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Player.Run(Console.In, "MainMenu");
    }
}
