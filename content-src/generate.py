#!/usr/bin/env python3
"""Writes the blank placeholder assets into ../Content as MonoGame DesktopGL .xnb files, in the
layouts MonoGame's content readers expect: flat-colour textures and cube maps, box models, silent
sounds, empty avatar animations and the skybox effect (OpenGL MGFX holding the GLSL beside this
file). The fonts come from Content.mgcb instead. Run: python3 generate.py"""
import os
import struct
import zlib

HERE = os.path.dirname(os.path.abspath(__file__))
OUT = os.path.join(HERE, '..', 'Content')


def varint(n):
    out = b''
    while n >= 0x80:
        out += bytes([(n & 0x7F) | 0x80])
        n >>= 7
    return out + bytes([n])


def string(s):
    data = s.encode('utf-8')
    return varint(len(data)) + data


def xnb(path, readers, body, shared=()):
    """One primary object (reader 1) followed by shared resources, each tagged with its reader."""
    content = varint(len(readers)) + b''.join(string(r) + struct.pack('<i', 0) for r in readers)
    content += varint(len(shared)) + varint(1) + body + b''.join(shared)
    data = b'XNBd' + bytes([5, 0]) + struct.pack('<I', 10 + len(content)) + content
    full = os.path.join(OUT, path + '.xnb')
    os.makedirs(os.path.dirname(full), exist_ok=True)
    with open(full, 'wb') as f:
        f.write(data)


def premultiplied(rgba):
    r, g, b, a = rgba
    return bytes([r * a // 255, g * a // 255, b * a // 255, a])


def texture(path, width, height, pixel):
    """pixel(x, y) -> (r, g, b, a); stored premultiplied, SurfaceFormat.Color, one level."""
    data = b''.join(premultiplied(pixel(x, y)) for y in range(height) for x in range(width))
    xnb(path, ['Microsoft.Xna.Framework.Content.Texture2DReader'],
        struct.pack('<iIIII', 0, width, height, 1, len(data)) + data)


def flat(path, width, height, rgba):
    texture(path, width, height, lambda x, y: rgba)


def disc(path, rgb):
    size = 32
    def pixel(x, y):
        d = ((x - 15.5) ** 2 + (y - 15.5) ** 2) ** 0.5 / 16
        return rgb + (max(0, int(255 * (1 - d))),)
    texture(path, size, size, pixel)


def frame(path, width, height, rgba, border):
    def pixel(x, y):
        inside = border <= x < width - border and border <= y < height - border
        return (0, 0, 0, 0) if inside else rgba
    texture(path, width, height, pixel)


def cube(path, face_pixel, size=16):
    """face_pixel(face, x, y) for the faces +X, -X, +Y, -Y, +Z, -Z."""
    body = struct.pack('<iII', 0, size, 1)
    for face in range(6):
        data = b''.join(premultiplied(face_pixel(face, x, y)) for y in range(size) for x in range(size))
        body += struct.pack('<I', len(data)) + data
    xnb(path, ['Microsoft.Xna.Framework.Content.TextureCubeReader'], body)


def atlas(path, color):
    """512 x 512 in 64-pixel tiles, 8 a row; every tile its own flat colour."""
    texture(path, 512, 512, lambda x, y: color((y // 64) * 8 + x // 64) + (255,))


def classic(tile):
    named = [(34, 139, 34), (139, 69, 19), (244, 164, 96), (255, 250, 250), (112, 128, 144),
             (178, 34, 34), (105, 105, 105), (135, 206, 250), (127, 255, 0)]
    if tile < len(named):
        return named[tile]
    return ((tile * 97) % 200 + 40, (tile * 57) % 200 + 40, (tile * 151) % 200 + 40)


def rainbow(tile):
    h = (tile * 0.618) % 1.0
    i, f = int(h * 6), h * 6 - int(h * 6)
    q, t = int(255 * (1 - f)), int(255 * f)
    return [(255, t, 0), (q, 255, 0), (0, 255, t), (0, q, 255), (t, 0, 255), (255, 0, q)][i]


def box_model(path, half, diffuse, texture_name=''):
    """One mesh, one part: a box of 24 vertices (position, normal, uv) and 36 indices."""
    hx, hy, hz = half
    verts, indices = b'', []
    faces = [((1, 0, 0), (0, 1, 0), (0, 0, 1)), ((-1, 0, 0), (0, 1, 0), (0, 0, -1)),
             ((0, 1, 0), (0, 0, 1), (1, 0, 0)), ((0, -1, 0), (0, 0, -1), (1, 0, 0)),
             ((0, 0, 1), (1, 0, 0), (0, 1, 0)), ((0, 0, -1), (-1, 0, 0), (0, 1, 0))]
    for n, u, v in faces:
        base = len(indices) // 6 * 4
        for su, sv in ((-1, -1), (1, -1), (1, 1), (-1, 1)):
            p = [(n[i] + u[i] * su + v[i] * sv) * h for i, h in enumerate((hx, hy, hz))]
            verts += struct.pack('<8f', *p, *n, (su + 1) / 2, (sv + 1) / 2)
        indices += [base, base + 2, base + 1, base, base + 3, base + 2]
    radius = (hx * hx + hy * hy + hz * hz) ** 0.5
    identity = struct.pack('<16f', 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1)
    # Bone: name (reader 2, string), transform; hierarchy: parent none, no children.
    body = struct.pack('<I', 1) + varint(2) + string('Root') + identity + bytes([0]) + struct.pack('<I', 0)
    # Mesh: name, parent bone 1 (index + 1), bounding sphere, no tag, one part.
    body += struct.pack('<i', 1) + varint(2) + string('Box') + bytes([1]) + struct.pack('<4f', 0, 0, 0, radius) + varint(0)
    body += struct.pack('<i', 1) + struct.pack('<4i', 0, 24, 0, 12) + varint(0) + varint(1) + varint(2) + varint(3)
    body += bytes([1]) + varint(0)  # root bone, no tag
    declaration = struct.pack('<ii', 32, 3) + struct.pack('<4i', 0, 2, 0, 0) + struct.pack('<4i', 12, 2, 3, 0) + struct.pack('<4i', 24, 1, 2, 0)
    vertex_buffer = varint(3) + declaration + struct.pack('<I', 24) + verts
    index_data = struct.pack('<36H', *indices)
    index_buffer = varint(4) + bytes([1]) + struct.pack('<i', len(index_data)) + index_data
    effect = varint(5) + string(texture_name) + struct.pack('<9f', *diffuse, 0, 0, 0, 0.2, 0.2, 0.2) + struct.pack('<2f', 16, 1) + bytes([0])
    xnb(path, ['Microsoft.Xna.Framework.Content.ModelReader', 'Microsoft.Xna.Framework.Content.StringReader',
               'Microsoft.Xna.Framework.Content.VertexBufferReader', 'Microsoft.Xna.Framework.Content.IndexBufferReader',
               'Microsoft.Xna.Framework.Content.BasicEffectReader', 'Microsoft.Xna.Framework.Content.VertexDeclarationReader'], body, (vertex_buffer, index_buffer, effect))


def silence(path, seconds=0.1):
    rate = 22050
    data = bytes(int(rate * seconds) * 2)
    header = struct.pack('<hhiihhh', 1, 1, rate, rate * 2, 2, 16, 0)
    xnb(path, ['Microsoft.Xna.Framework.Content.SoundEffectReader'],
        struct.pack('<i', len(header)) + header + struct.pack('<i', len(data)) + data
        + struct.pack('<iii', 0, len(data) // 2, int(seconds * 1000)))


def animation(path, name, seconds):
    """Layout of AvatarAnimationCore's reader: name, length in ticks, no keyframes."""
    xnb(path, ['AvatarAnimationCore.CustomAvatarAnimationDataReader, Stubs'],
        string(name) + struct.pack('<qii', int(seconds * 10_000_000), 0, 0))


def effect(path):
    """OpenGL MGFX (version 10, profile 0) of skybox.vert and skybox.frag: World, View,
    Projection, SkyBoxTexture and CameraPosition; the pass reads no depth and writes none."""
    def s(text):
        data = text.encode('ascii')
        return varint(len(data)) + data
    def shader(vertex, code, samplers, cbuffers, attributes):
        return (bytes([vertex]) + struct.pack('<i', len(code)) + code + bytes([len(samplers)]) + b''.join(samplers)
                + bytes([len(cbuffers)]) + bytes(cbuffers) + bytes([len(attributes)]) + b''.join(attributes))
    def parameter(cls, kind, name, rows, columns, values):
        return bytes([cls, kind]) + s(name) + s('') + struct.pack('<i', 0) + bytes([rows, columns]) + struct.pack('<ii', 0, 0) + values
    identity = struct.pack('<16f', 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1)
    vert = open(os.path.join(HERE, 'skybox.vert'), 'rb').read()
    frag = open(os.path.join(HERE, 'skybox.frag'), 'rb').read()
    body = struct.pack('<i', 1) + s('vs_uniforms_vec4') + struct.pack('<h', 208) + struct.pack('<i', 4)
    body += b''.join(struct.pack('<iH', index, offset) for index, offset in ((0, 0), (1, 64), (2, 128), (4, 192)))
    body += struct.pack('<i', 2)
    body += shader(1, vert, [], [0], [s('vs_v0') + bytes([0, 0]) + struct.pack('<h', 0)])
    body += shader(0, frag, [bytes([1, 0, 0, 0]) + s('ps_s0') + bytes([3])], [], [])
    body += struct.pack('<i', 5)
    for name in ('World', 'View', 'Projection'):
        body += parameter(2, 3, name, 4, 4, identity)
    body += parameter(3, 9, 'SkyBoxTexture', 0, 0, b'')
    body += parameter(1, 3, 'CameraPosition', 1, 3, struct.pack('<3f', 0, 0, 0))
    body += struct.pack('<i', 1) + s('Skybox') + struct.pack('<i', 0) + struct.pack('<i', 1) + s('Pass1') + struct.pack('<i', 0)
    # Vertex and pixel shader; no blend state; a depth state with the depth buffer off; no rasterizer state.
    body += struct.pack('<ii', 0, 1) + bytes([0, 1])
    body += bytes([0, 0, 0, 0, 0, 0, 0]) + struct.pack('<i', 0) + bytes([0, 0, 0, 0]) + struct.pack('<i', -1)
    body += bytes([0]) + struct.pack('<i', -1) + bytes([0]) + bytes([0])
    mgfx = b'MGFX' + bytes([10, 0]) + struct.pack('<i', 0x5B1A5B1A) + body + b'MGFX'
    xnb(path, ['Microsoft.Xna.Framework.Content.EffectReader'], struct.pack('<i', len(mgfx)) + mgfx)


def png(path, width, height, rgb):
    row = b'\x00' + bytes(rgb) * width
    def chunk(kind, data):
        return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data))
    data = (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', width, height, 8, 2, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(row * height)) + chunk(b'IEND', b''))
    with open(os.path.join(OUT, path), 'wb') as f:
        f.write(data)


def main():
    full, clear = 1280, (0, 0, 0, 0)
    # Screens and menus.
    flat('UI/Menu/AvatarMayhemLogo', 560, 160, (230, 120, 30, 255))
    flat('UI/Menu/screenBG', 720, 420, (20, 40, 80, 200))
    flat('UI/darkness', 8, 8, (0, 0, 0, 255))
    flat('UI/Controls', full, 720, (50, 50, 60, 255))
    flat('UI/Menu/menuBG', full, 720, (40, 90, 140, 255))
    flat('UI/Menu/menuBGAlien', full, 720, (70, 40, 110, 255))
    flat('UI/Menu/previewBG', 320, 320, (20, 40, 80, 200))
    flat('UI/Menu/mapPreviewBG', 320, 240, (20, 40, 80, 200))
    flat('UI/Menu/pressStart', 460, 90, (255, 255, 255, 255))
    flat('UI/Menu/selectedOver', 640, 55, (90, 160, 220, 160))
    for name, color in (('XButton', (40, 90, 220)), ('YButton', (230, 200, 30)), ('AButton', (40, 180, 60)), ('BButton', (210, 40, 40))):
        disc_size = 48
        texture('UI/Buttons/' + name, disc_size, disc_size,
                lambda x, y, c=color: c + ((255,) if (x - 23.5) ** 2 + (y - 23.5) ** 2 < 24 * 24 else (0,)))
    flat('DWLogo/Logo', 420, 220, (240, 240, 240, 255))
    flat('DWLogo/Clouds', 640, 200, (255, 255, 255, 200))
    flat('DWLogo/Sky', full, 720, (110, 170, 230, 255))
    flat('DWLogo/Black', full, 720, clear)
    # In-game HUD.
    flat('UI/Hud/Heart', 40, 40, (220, 30, 40, 255))
    flat('UI/Hud/HeartEmpty', 40, 40, (70, 30, 30, 255))
    flat('UI/Hud/MiniMap', 100, 100, (30, 60, 30, 180))
    flat('UI/Hud/MiniMapMarker', 4, 4, (255, 255, 255, 255))
    flat('UI/square', 4, 4, (255, 255, 255, 255))
    flat('UI/Hud/jetpackicon', 32, 32, (200, 200, 210, 255))
    flat('UI/Hud/jetpackbar', 240, 16, (250, 150, 30, 255))
    flat('UI/Hud/jetpackbarEmpty', 240, 16, (60, 60, 60, 255))
    flat('UI/Hud/FragIcon', 32, 32, (200, 40, 40, 255))
    flat('UI/Hud/DestructIcon', 32, 32, (150, 110, 70, 255))
    for name, color in (('Hammer', (150, 100, 50)), ('Rock', (130, 130, 130)), ('Bottle', (60, 160, 60)), ('Bomb', (30, 30, 30)), ('Energy', (60, 220, 240))):
        flat('UI/Hud/%sIcon' % name, 48, 48, color + (255,))
    frame('UI/Hud/Selector', 48, 48, (255, 255, 0, 255), 4)
    # Blocks, ground and particles.
    atlas('Textures/Packs/ClassicCity', classic)
    atlas('Textures/Packs/ColorWorld', rainbow)
    flat('Tiles/city-ground', 64, 64, (90, 90, 95, 255))
    flat('Tiles/color-ground', 64, 64, (60, 160, 80, 255))
    for name, rgb in (('bricks', (150, 70, 50)), ('smoke', (200, 200, 200)), ('energy', (80, 220, 255)), ('explosion', (255, 160, 40)),
                      ('fire', (255, 100, 20)), ('spark', (255, 240, 160)), ('star', (255, 255, 80))):
        disc('Particles/' + name, rgb)
    # Skies: a plain blue sky, and a grey skyline band around the lower half of the view.
    cube('Skyboxes/BlueSky', lambda f, x, y: (100, 160, 230, 255) if f != 3 else (60, 90, 130, 255))
    for name, color in (('CitySky', (80, 80, 90, 255)), ('StormyCitySky', (50, 50, 60, 255)), ('NightCitySky', (20, 20, 30, 255))):
        cube('Skyboxes/' + name, lambda f, x, y, c=color: c if f == 3 or (f != 2 and y >= 10) else (0, 0, 0, 0))
    for name, color in (('DawnSky', (230, 170, 120)), ('StormySky', (90, 100, 110)), ('NightSky', (10, 15, 40))):
        cube('Skyboxes/' + name, lambda f, x, y, c=color: c + (255,))
    effect('Skyboxes/SkyboxEffect')
    box_model('Skyboxes/cube', (1, 1, 1), (1, 1, 1))
    flat('Models/Ship/Destroyer_0', 16, 16, (120, 110, 140, 255))
    box_model('Models/Ship/Destroyer', (2.5, 1, 5.5), (1, 1, 1), 'Destroyer_0')
    for path, half, color in (('Items/Hammer/hammer_fbx', 1.1, (0.55, 0.35, 0.2)), ('Items/Rock/Rock', 40, (0.5, 0.5, 0.5)),
                              ('Items/Bottle/Bottle', 100, (0.2, 0.6, 0.2)), ('Items/Bomb/Bomb', 5, (0.1, 0.1, 0.1)),
                              ('Items/Ball/Ball', 5.5, (0.3, 0.85, 1)), ('Items/Jetpack/jetpack_fbx', 60, (0.75, 0.75, 0.8))):
        box_model(path, (half, half, half), color)
    # Sounds, music and avatar animations.
    for name in ('Menu/MenuMove', 'Menu/Menu', 'jetpack', 'jetpack-beep', 'jetpack-exausted', 'footstep1', 'footstep2',
                 'footstep3', 'footstep4', 'splat', 'moltov', 'whoosh', 'hammer', 'space-ball', 'bomb-explosion', 'rock', 'Music/LLS-Tracks'):
        silence('Audio/' + name)
    for name, seconds in (('walk', 1.0), ('run', 0.6), ('Jump', 1.0), ('Punch', 0.5), ('Faint', 4.2), ('Fly', 0.6),
                          ('swingHammer', 1.0), ('throw', 0.9)):
        animation('Avatar/' + name, name, seconds)
    # The signed-in profile's gamer picture.
    png('GamerPicture.png', 64, 64, (120, 140, 160))


if __name__ == '__main__':
    main()
